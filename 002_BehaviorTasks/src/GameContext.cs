/*
 * Root of the game state machine. Awake initialises the item manager and hero, and Start
 * initialises the room manager, registers the states and enters GameReadyState. Each Update and
 * FixedUpdate is forwarded to the current state, and cutscene requests are passed to that state to
 * handle or ignore. It owns the single GameActionQueue that GameActionState drains.
 */
using MonoState;
using UnityEngine;

public sealed class GameContext : GenericStateContextBase<GameStateBase>
{
    readonly GameActionQueue actionQueue_ = new GameActionQueue();
    public GameActionQueue ActionQueue { get { return actionQueue_; } }
    Hero hero_ = null;
    void Awake()
    {
        var itemManager = Backpack.Locator.Resolve<ItemManager>();
        itemManager.Initialize();
        hero_ = Backpack.Locator.Resolve<Hero>();
        hero_.Initialize();
    }
    void Start()
    {
        var roomManager = Backpack.Locator.Resolve<RoomManager>();
        roomManager.Initialize();
        // States must be initialised before the first SetState, or there is no GameReadyState to
        // enter.
        InitializeStates();
        SetState<GameReadyState>(null);
    }
    void Update()
    {
        CurrentState.OnUpdate();
    }
    void FixedUpdate()
    {
        CurrentState.OnFixedUpdate();
    }
    public void PlayCutscene(Slate.Cutscene cutscene)
    {
        CurrentState.PlayCutscene(cutscene);
    }
}
