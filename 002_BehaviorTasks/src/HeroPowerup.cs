/*
 * Holds one instance of every concrete PowerupBase subclass in the assembly that defines
 * PowerupBase, created by reflection at initialization and keyed by short type name, and tracks
 * which are active. Activate and Deactivate, by name or by instance, run the powerup's hook,
 * update the active list and raise OnActivePowerupsUpdate. A call that matches the current state,
 * such as activating an already active powerup, is ignored.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

public sealed class HeroPowerup : HeroComponentBase
{
    readonly Dictionary<string, PowerupBase> powerupsWithName_ = new Dictionary<string, PowerupBase>();
    readonly List<PowerupBase> activePowerups_ = new List<PowerupBase>(10);

    public List<PowerupBase> ActivePowerups { get { return activePowerups_; } }

    public event Action OnActivePowerupsUpdate = null;

    protected override void OnInitialize()
    {
        var powerups = CreatePowerupInstances();
        foreach (var powerup in powerups)
        {
            // Initialize runs before any activation, since the powerups read Hero in their hooks.
            powerup.Initialize();
            // Dictionary.Add throws on a duplicate key, so powerup class names must be unique
            // across namespaces.
            powerupsWithName_.Add(powerup.GetType().Name, powerup);
        }
    }

    static List<PowerupBase> CreatePowerupInstances()
    {
        var instances = new List<PowerupBase>(20);

        var powerupType = typeof(PowerupBase);
        var assembly = powerupType.Assembly;
        var types = assembly.GetTypes();
        foreach(var type in types)
        {
            if (type.IsAbstract || !type.IsSubclassOf(powerupType))
                continue;

            // Activator.CreateInstance requires each subclass to have a public parameterless
            // constructor.
            var powerup = (PowerupBase)Activator.CreateInstance(type);
            instances.Add(powerup);
        }

        return instances;
    }

    public void Activate(string powerupName)
    {
        var powerup = FindPowerup(powerupName);
        Activate(powerup);
    }

    public void Deactivate(string powerupName)
    {
        var powerup = FindPowerup(powerupName);
        Deactivate(powerup);
    }

    public void Activate(PowerupBase powerup)
    {
        if (activePowerups_.Contains(powerup))
            return;

        // The hook runs before the list changes, so if it throws the powerup is not recorded as
        // active.
        powerup.OnActivate();

        activePowerups_.Add(powerup);

        // notify event.
        if (OnActivePowerupsUpdate != null)
            OnActivePowerupsUpdate();
    }

    public void Deactivate(PowerupBase powerup)
    {
        if (!activePowerups_.Contains(powerup))
            return;

        powerup.OnDeactivate();

        activePowerups_.Remove(powerup);

        // notify event.
        if (OnActivePowerupsUpdate != null)
            OnActivePowerupsUpdate();
    }

    PowerupBase FindPowerup(string powerupName)
    {
        return powerupsWithName_.GetInstanceValue(powerupName, null);
    }
}
