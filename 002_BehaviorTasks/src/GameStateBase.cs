/*
 * Base for game states. GameContext forwards Update, FixedUpdate and cutscene requests to these
 * hooks, which do nothing unless a state overrides them.
 */
using MonoState;
using Rewired;
using UnityEngine;

public abstract class GameStateBase : GenericStateBase<GameContext>
{
    public virtual void OnUpdate() { }
    public virtual void OnFixedUpdate() { }
    public virtual void PlayCutscene(Slate.Cutscene cutscene) { }
}
