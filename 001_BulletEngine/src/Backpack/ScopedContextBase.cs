/*
 * Lets Awake run each configured injector against a fresh ServiceRegistry and push the entries
 * into Locator. The entries that succeed are recorded per injector. OnDestroy later uninjects
 * exactly those. Subclasses can override OnAwake to decide whether RunServiceInjectors runs at
 * all.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Backpack {

public abstract class ScopedContextBase : MonoBehaviour
{
    [SerializeField]
    private ServiceInjectorBase[] serviceInjectors;

    private readonly List<ServiceRegistry> injectedRegistries_ = new List<ServiceRegistry>();

    private void Awake()
    {
        OnAwake();
    }

    protected virtual void OnAwake()
    {
        RunServiceInjectors();
    }

    private void OnDestroy()
    {
        UninjectRegistries();
    }

    protected void RunServiceInjectors()
    {
        int injectorsCount = serviceInjectors.Length;
        for (int i = 0; i < injectorsCount; i++)
        {
            ServiceInjectorBase serviceInjector = serviceInjectors[i];
            // Each injector gets its own registry, so two injectors may add the same type. The
            // second then fails at Locator.Inject and is logged rather than thrown.
            ServiceRegistry registry = new ServiceRegistry();
            serviceInjector.InjectServices(registry);

            InjectRegistry(registry);
        }
    }

    /// <summary>
    /// Records only the entries that inject, so destroy uninjects exactly those; a type another owner
    /// holds is skipped with a warning.
    /// </summary>
    private void InjectRegistry(ServiceRegistry registry)
    {
        ServiceRegistry injectedRegistry = new ServiceRegistry();
        // The record is added before injecting, so an injector whose entries all fail still leaves
        // an empty record that uninjects nothing.
        injectedRegistries_.Add(injectedRegistry);

        Dictionary<Type, object> services = registry.Services;
        foreach (KeyValuePair<Type, object> service in services)
        {
            Type serviceType = service.Key;
            object serviceInstance = service.Value;

            try
            {
                Locator.Inject(serviceType, serviceInstance);
                injectedRegistry.Services.Add(serviceType, serviceInstance);
            }
            catch (Exception exception)
            {
                Debug.LogWarning(exception.Message, this);
            }
        }
    }

    private void UninjectRegistries()
    {
        int numRegistries = injectedRegistries_.Count;
        for (int i = 0; i < numRegistries; i++)
        {
            ServiceRegistry registry = injectedRegistries_[i];
            Dictionary<Type, object> services = registry.Services;
            foreach (KeyValuePair<Type, object> service in services)
            {
                Type serviceType = service.Key;
                object serviceInstance = service.Value;

                // Each entry here was injected by this context with this instance, so the
                // reference check in Uninject passes.
                Locator.Uninject(serviceType, serviceInstance);
            }
        }

        injectedRegistries_.Clear();
    }
}

}  // namespace Backpack
