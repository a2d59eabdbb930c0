// Stand-in for Unity's Input System (UnityEngine.InputSystem): the start sets each control's value by
// its path, and the enabled actions bound to it raise their callbacks. Written here, not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.InputSystem
{
    /// <summary>
    /// The devices' controls, by path: a button is 1 or 0, a stick or mouse delta a Vector2.
    /// </summary>
    public static class InputSystem
    {
        private static readonly Dictionary<string, Vector2> Controls = new Dictionary<string, Vector2>();
        internal static readonly List<InputAction> Enabled = new List<InputAction>();

        public static Vector2 Read(string path) => Controls.GetValueOrDefault(path);

        public static void Set(string path, Vector2 value)
        {
            var old = Read(path);
            Controls[path] = value;
            foreach (var action in Enabled.Where(a => a.binding == path).ToList()) action.Change(old, value);
        }
    }

    /// <summary>
    /// An action bound to one control: started and performed as it leaves rest, performed as it
    /// changes, canceled as it returns to rest.
    /// </summary>
    public class InputAction
    {
        internal readonly string binding;

        public InputAction(string binding)
        {
            this.binding = binding;
        }

        public event Action<CallbackContext> started;
        public event Action<CallbackContext> performed;
        public event Action<CallbackContext> canceled;

        public void Enable()
        {
            if (!InputSystem.Enabled.Contains(this)) InputSystem.Enabled.Add(this);
        }

        public void Disable()
        {
            InputSystem.Enabled.Remove(this);
        }

        internal void Change(Vector2 old, Vector2 value)
        {
            var context = new CallbackContext(value);
            if (old == Vector2.zero && value != Vector2.zero) started?.Invoke(context);
            if (value == Vector2.zero)
            {
                if (old != Vector2.zero) canceled?.Invoke(context);
            }
            else if (value != old)
            {
                performed?.Invoke(context);
            }
        }

        public readonly struct CallbackContext
        {
            private readonly Vector2 _value;

            public CallbackContext(Vector2 value)
            {
                _value = value;
            }

            public T ReadValue<T>() where T : struct => (T) (object) _value;
        }
    }
}
