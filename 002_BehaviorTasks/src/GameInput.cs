/*
 * Reads Rewired player 0 and, each frame, hands it to the registered input listeners, newest
 * first. A listener returning true stops the listeners registered before it from seeing that
 * frame's input.
 */
using System.Collections.Generic;
using UnityEngine;
using Rewired;
public sealed class GameInput : MonoBehaviour
{
    Player player_ = null;
    readonly List<IGameInputListener> listeners_ = new List<IGameInputListener>(5);
    void Awake()
    {
        player_ = ReInput.players.GetPlayer(0);
    }
    public Player GetPlayer()
    {
        return player_;
    }
    public void AddInputListener(IGameInputListener inputListener)
    {
        listeners_.Add(inputListener);
    }
    public void RemoveInputListener(IGameInputListener inputListener)
    {
        listeners_.Remove(inputListener);
    }
    public bool IsJoystickActive()
    {
        var controller = player_.controllers.GetLastActiveController();
        // Returns false when no controller has been used yet.
        return controller != null ? controller.type == ControllerType.Joystick : false;
    }
    void Update()
    {
        // Walking backwards gives the latest listener priority, and lets a listener remove itself
        // during its callback without skipping the next one.
        for (int i = listeners_.Count - 1; i >= 0; --i)
        {
            var listener = listeners_[i];
            var bBreak = listener.OnInputUpdate(player_);
            if (bBreak)
                break;
        }
    }
}
