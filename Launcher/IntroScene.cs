using Backpack;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using static SceneObjects;

// The IntroScene as its scene file would hold it: the application context, kept across scene loads, and the
// loader of GameScene with its loading and done texts. The sounds the game names are the project's blank clips
// under Resources/Sound.
public static class IntroScene
{
    static readonly string[] Sounds = { "Test", "ShootPistol", "ShootShotgun", "ShootCrossbow", "DefaultGunShot", "Hit_0", "Hit_1", "CollectItem", "CollectGold", "Teleport_Start", "Teleport_End" };

    public static void Register()
    {
        foreach (var sound in Sounds)
            Resources.Register("Sound/" + sound, AudioClip.Create(sound, 4410, 1, 44100, false));
        SceneManager.RegisterScene("IntroScene", Build);
    }

    static void Build()
    {
        var app = new GameObject("ApplicationContext");
        var context = app.AddComponent<ApplicationContext>();
        context.layers = app.AddComponent<Layers>();
        context.contentDataManager = app.AddComponent<ContentDataManager>();
        context.contentDataManager.defaultData = DataFiles.Load("ContentData.json");
        context.localizedStrings = app.AddComponent<LocalizedStrings>().Set("jsonAsset", DataFiles.Load("LocalizedStrings.json"));
        context.messageCenter = app.AddComponent<MessageCenter>();
        context.soundResourceManager = app.AddComponent<SoundResourceManager>();
        context.bgmPlayer = app.AddComponent<BGMPlayer>();
        app.AddComponent<ApplicationScopedContext>().Set("serviceInjectors", new ServiceInjectorBase[] { context });

        var canvas = New<Canvas>("Canvas").transform;
        var loader = New<GameLoader>("GameLoader", canvas);
        loader.loadingObj = New<TextMeshProUGUI>("Loading", loader.transform).Say("Loading...").gameObject;
        loader.loadDoneText = New<TextMeshProUGUI>("LoadDone", loader.transform).Say("Press any button");
        loader.loadDoneObj = loader.loadDoneText.gameObject;
    }
}
