/*
 * Initializes the scene's service components and then registers them in the service registry, so
 * other code can look them up by type. All initialization runs before any registration. The sound
 * resource manager is initialized before the BGM player, which receives it as a dependency.
 */
using UnityEngine;
using Backpack;

public sealed class ApplicationContext : ServiceInjectorBase
{
    public Layers                            layers;
    public ContentDataManager                contentDataManager;
    public LocalizedStrings                    localizedStrings;
    public MessageCenter                    messageCenter;
    public SoundResourceManager                soundResourceManager;
    public BGMPlayer                        bgmPlayer;

    public override void InjectServices(ServiceRegistry registry)
    {
        layers.Initialize();
        contentDataManager.Initialize();
        localizedStrings.Initialize();
        soundResourceManager.Initialize();
        bgmPlayer.Initialize(soundResourceManager);
        
        registry.Add<ContentDataManager>(contentDataManager);
        registry.Add<LocalizedStrings>(localizedStrings);
        registry.Add<MessageCenter>(messageCenter);
        registry.Add<SoundResourceManager>(soundResourceManager);
        registry.Add<BGMPlayer>(bgmPlayer);
    }
}
