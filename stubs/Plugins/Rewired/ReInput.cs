// Stand-in for the Rewired input asset: players whose buttons and axes (by action id), the mouse position and
// the last active controller are set from outside, by the start program from typed commands. A button's new
// state is seen from the next frame on; GetButtonDown/Up are true during that one frame.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public enum ControllerType { Keyboard, Mouse, Joystick }

    public class Controller
    {
        public ControllerType type;
    }

    public sealed class Mouse : Controller
    {
        public Vector2 screenPosition;
    }

    public static class ReInput
    {
        public static readonly PlayerHelper players = new PlayerHelper();
        public static readonly ControllerHelper controllers = new ControllerHelper();

        // A new player starts with nothing pressed.
        static ReInput()
        {
            EngineLoop.reset += () =>
            {
                foreach (var player in players.all.Values)
                    player.Reset();
            };
        }

        public sealed class PlayerHelper
        {
            internal readonly Dictionary<int, Player> all = new Dictionary<int, Player>();

            /// <summary>
            /// An id with no player gets a new one here, where Rewired returns null for an id it
            /// has no player for.
            /// </summary>
            public Player GetPlayer(int id)
            {
                Player player;
                if (!all.TryGetValue(id, out player))
                    all[id] = player = new Player();
                return player;
            }
        }

        public sealed class ControllerHelper
        {
            public readonly Mouse Mouse = new Mouse { type = ControllerType.Mouse };

            public bool GetAnyButton()
            {
                foreach (var player in players.all.Values)
                    if (player.AnyButton())
                        return true;
                return false;
            }
        }
    }

    public sealed class Player
    {
        // A button's state and the frame from which it is seen.
        struct Button
        {
            public bool pressed;
            public int frame;
        }

        readonly Dictionary<int, Button> buttons_ = new Dictionary<int, Button>();
        readonly Dictionary<int, float> axes_ = new Dictionary<int, float>();
        public readonly ControllerHelper controllers = new ControllerHelper();

        public sealed class ControllerHelper
        {
            public Controller lastActiveController;

            public Controller GetLastActiveController() { return lastActiveController; }
        }

        public void SetButton(int actionId, bool pressed)
        {
            Button button;
            buttons_.TryGetValue(actionId, out button);
            if (button.pressed != pressed)
                buttons_[actionId] = new Button { pressed = pressed, frame = Time.frameCount + 1 };
        }

        public void SetAxis(int actionId, float value) { axes_[actionId] = value; }

        internal void Reset()
        {
            buttons_.Clear();
            axes_.Clear();
            controllers.lastActiveController = null;
        }

        public float GetAxis(int actionId)
        {
            float value;
            axes_.TryGetValue(actionId, out value);
            return value;
        }

        /// <summary>
        /// Gives the same value as GetAxis here; in Rewired, GetAxis applies the action's
        /// processing (sensitivity, dead zone) and GetAxisRaw skips it.
        /// </summary>
        public float GetAxisRaw(int actionId) { return GetAxis(actionId); }

        public bool GetButton(int actionId)
        {
            Button button;
            return buttons_.TryGetValue(actionId, out button) && button.pressed == Time.frameCount >= button.frame;
        }

        public bool GetButtonDown(int actionId) { return Changed(actionId, true); }

        public bool GetButtonUp(int actionId) { return Changed(actionId, false); }

        bool Changed(int actionId, bool pressed)
        {
            Button button;
            return buttons_.TryGetValue(actionId, out button) && button.pressed == pressed && button.frame == Time.frameCount;
        }

        internal bool AnyButton()
        {
            foreach (var id in buttons_.Keys)
                if (GetButton(id))
                    return true;
            return false;
        }
    }
}
