using Xunit;

// The engine stand-in is one static player, as Unity's is: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The project's settings (layers, collision matrix, execution order) hold for every test, as in Unity.
static class ProjectSettingsForTests
{
    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Apply()
    {
        ProjectSetup.Apply();
    }
}

// What a scene would hold, for tests that build one by hand.
static class TestScene
{
    // Services as the scene's MonoServiceRegistry injects them; the registry takes them out when it is destroyed.
    public static void Register(params UnityEngine.MonoBehaviour[] services)
    {
        var registry = new UnityEngine.GameObject("Services").AddComponent<Backpack.MonoServiceRegistry>();
        typeof(Backpack.MonoServiceRegistry).GetField("services", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(registry, services);
        registry.TryRegisterServices();
    }

    // The start program from a seed: IntroScene loaded, a button pressed, GameScene playing.
    public static void PlayGameScene(int seed)
    {
        UnityEngine.EngineLoop.Reset();
        Program.Start(seed);
        UnityEngine.EngineLoop.Step(130);
        Press(5);
    }

    // The game pad's button down for a frame, then up for one.
    public static void Press(int button)
    {
        var pad = Rewired.ReInput.players.GetPlayer(0);
        pad.SetButton(button, true);
        UnityEngine.EngineLoop.Step();
        pad.SetButton(button, false);
        UnityEngine.EngineLoop.Step();
    }
}
