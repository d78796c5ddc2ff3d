// Stand-in for Unity's Input System package (UnityEngine.InputSystem): an asset of action maps,
// whose actions hold values that the host sets and tell the frame a press is first seen. Only
// the members the scripts call.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.InputSystem
{
    public class InputActionAsset : ScriptableObject
    {
        public List<InputActionMap> actionMaps = new List<InputActionMap>();
        public InputActionMap FindActionMap(string nameOrId) { return actionMaps.FirstOrDefault(m => m.name == nameOrId); }
    }

    public class InputActionMap
    {
        public string name;
        public List<InputAction> actions = new List<InputAction>();
        public InputAction FindAction(string actionNameOrId) { return actions.FirstOrDefault(a => a.name == actionNameOrId); }
        public void Enable() { actions.ForEach(a => a.Enable()); }
    }

    public class InputAction
    {
        public string name;
        Vector2 held;
        long pressedFrame = -1;

        /// <summary>The control's value, as the host sets it; a press is seen in the next frame.</summary>
        public Vector2 value
        {
            get { return held; }
            set
            {
                if (held.x < 0.5f && value.x >= 0.5f) pressedFrame = Time.frame + 1;
                held = value;
            }
        }
        public bool enabled { get; private set; }
        public void Enable() { enabled = true; }
        public void Disable() { enabled = false; }

        /// <summary>The value while enabled; nothing while disabled.</summary>
        public T ReadValue<T>() where T : struct
        {
            Vector2 read = enabled ? value : Vector2.zero;
            return typeof(T) == typeof(float) ? (T)(object)read.x : (T)(object)read;
        }

        /// <summary>Whether the control went down in this frame, while enabled.</summary>
        public bool WasPressedThisFrame() { return enabled && pressedFrame == Time.frame; }

        public struct CallbackContext
        {
            internal InputAction action;
            public T ReadValue<T>() where T : struct { return action.ReadValue<T>(); }
        }
    }
}
