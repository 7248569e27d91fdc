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
        registry.Set("services", services);
        registry.TryRegisterServices();
    }

}

// The game as the start program plays it from seed 1: IntroScene loaded, a button pressed, GameScene running.
public abstract class PlayedGame
{
    protected readonly Rewired.Player pad_ = Rewired.ReInput.players.GetPlayer(0);
    protected readonly GameContext game_;
    protected readonly Hero hero_;
    protected readonly RoomManager rooms_;

    protected PlayedGame()
    {
        UnityEngine.EngineLoop.Reset();
        Program.Start(1);
        UnityEngine.EngineLoop.Step(130);
        Press(5);
        game_ = UnityEngine.Object.FindObjectOfType<GameContext>();
        hero_ = Backpack.Locator.Resolve<Hero>();
        rooms_ = Backpack.Locator.Resolve<RoomManager>();
    }

    protected void Press(int button)
    {
        pad_.SetButton(button, true);
        UnityEngine.EngineLoop.Step();
        pad_.SetButton(button, false);
        UnityEngine.EngineLoop.Step();
    }

    // The stick held along z until the hero is a few steps into a room of the type.
    protected Room Walk(float z, RoomType type)
    {
        pad_.SetAxis(1, z);
        for (int i = 0; i < 600 && (rooms_.GetActiveRoom() == null || rooms_.GetActiveRoom().RoomEdit.type != type); ++i)
            UnityEngine.EngineLoop.Step();
        UnityEngine.EngineLoop.Step(20);
        pad_.SetAxis(1, 0f);
        return rooms_.GetActiveRoom();
    }
}
