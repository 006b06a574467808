// Stand-in for Unity's Input System: actions that the host presses or holds by name, and the mouse.
// Not the package: a plain replacement written from what the game's scripts call, so that they run here.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.InputSystem
{
    public class InputAction
    {
        static readonly List<InputAction> enabledActions = new();
        static readonly Dictionary<string, Vector2> held = new();

        public readonly string name;
        public event Action<CallbackContext> started, performed;

        public InputAction(string name = null) => this.name = name;

        public void Enable()
        {
            if (!enabledActions.Contains(this)) enabledActions.Add(this);
        }

        public void Disable() => enabledActions.Remove(this);

        public TValue ReadValue<TValue>() where TValue : struct =>
            enabledActions.Contains(this) && held.TryGetValue(name, out var v) && (object)v is TValue value ? value : default;

        // The host's press reaches every enabled action of that name: started, then performed.
        public static void Press(string actionName)
        {
            foreach (var a in enabledActions.Where(a => a.name == actionName).ToList())
                foreach (var e in new[] { a.started, a.performed })
                    try
                    {
                        e?.Invoke(default);
                    }
                    catch (Exception ex)
                    {
                        Host.Report(ex);
                    }
        }

        public static void Hold(string actionName, Vector2 value) => held[actionName] = value;

        internal static void Reset()
        {
            enabledActions.Clear();
            held.Clear();
        }

        public struct CallbackContext { }
    }

    public class Mouse
    {
        public static Mouse current = new Mouse();
        public readonly Vector2Control position = new Vector2Control();
    }

    public class Vector2Control
    {
        public Vector2 value;   // set by the host
        public Vector2 ReadValue() => value;
    }
}
