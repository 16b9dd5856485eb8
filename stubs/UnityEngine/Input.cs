// Stands in for the Unity engine's Input System: actions read, once a frame, the values the host holds under their names.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.InputSystem
{
    public class InputAction
    {
        internal static readonly Dictionary<string, Vector2> held = new();
        static readonly List<InputAction> enabledActions = new();
        public readonly string name;
        Vector2 value;
        bool pressedThisFrame;

        public InputAction(string name) => this.name = name;
        public bool enabled { get; private set; }
        public event Action<CallbackContext> performed;

        public void Enable()
        {
            if (!enabled) enabledActions.Add(this);
            enabled = true;
        }

        // A disabled action reads as released.
        public void Disable()
        {
            enabledActions.Remove(this);
            enabled = pressedThisFrame = false;
            value = Vector2.zero;
        }

        /// <summary>
        /// Only unboxes the stored Vector2, so ReadValue&lt;float&gt;() throws here, whereas Unity
        /// returns a button's value as a float.
        /// </summary>
        public T ReadValue<T>() where T : struct => (T)(object)value;
        public bool IsPressed() => value != Vector2.zero;
        public bool IsInProgress() => IsPressed();
        public bool WasPressedThisFrame() => pressedThisFrame;

        internal static void Step()
        {
            foreach (var a in enabledActions.ToList())
            {
                held.TryGetValue(a.name, out var now);
                Vector2 before = a.value;
                a.value = now;
                a.pressedThisFrame = before == Vector2.zero && now != Vector2.zero;
                if (now != before && now != Vector2.zero) Engine.Safely(() => a.performed?.Invoke(new CallbackContext()));
            }
        }

        public struct CallbackContext { }
    }

    public class InputActionAsset
    {
        readonly Dictionary<string, InputAction> actions;
        public InputActionAsset(params InputAction[] actions) => this.actions = actions.ToDictionary(a => a.name);

        public InputAction this[string name] => actions.TryGetValue(name, out var a) ? a
            : throw new KeyNotFoundException($"Cannot find action '{name}'");
        public void Enable() { foreach (var a in actions.Values) a.Enable(); }
        public void Disable() { foreach (var a in actions.Values) a.Disable(); }
    }

    public class PlayerInput : MonoBehaviour
    {
        public InputActionAsset actions;

        private void OnEnable() => actions?.Enable();
        private void OnDisable() => actions?.Disable();
    }
}
