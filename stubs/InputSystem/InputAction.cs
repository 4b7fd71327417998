// Stands in for Unity: the Input System's InputAction, its phases and CallbackContext.
using System;

namespace UnityEngine.InputSystem
{
    /// <summary>
    /// Unity's InputActionType also has PassThrough, which this stub leaves out.
    /// </summary>
    public enum InputActionType { Value, Button }

    public enum InputActionPhase { Disabled, Waiting, Started, Performed, Canceled }

    public class InputAction
    {
        private Vector2 m_Value;
        private bool m_Held;
        private InputActionPhase m_Phase = InputActionPhase.Waiting;
        private int m_PressedFrame = -1;

        public string name { get; }
        public InputActionType type { get; }
        public InputActionMap actionMap { get; internal set; }

        /// <summary>
        /// There is no started event here, so a press goes straight from Waiting to Performed,
        /// while Unity raises started first.
        /// </summary>
        public event Action<CallbackContext> performed;
        public event Action<CallbackContext> canceled;

        public InputAction(string name = null, InputActionType type = default)
        {
            this.name = name;
            this.type = type;
        }

        public bool enabled => InputSystem.s_EnabledActions.Contains(this);

        public void Enable()
        {
            if (enabled)
                return;
            m_Phase = InputActionPhase.Waiting;
            InputSystem.s_EnabledActions.Add(this);
        }

        // Disabling an action that is held cancels it, as in Unity.
        public void Disable()
        {
            if (!enabled)
                return;
            InputSystem.s_EnabledActions.Remove(this);
            if (m_Held)
                Cancel();
        }

        public TValue ReadValue<TValue>() where TValue : struct => Convert<TValue>(this, m_Value);

        public bool IsPressed() => enabled && m_Held && (type == InputActionType.Button || m_Value.magnitude >= 0.5f);
        public bool WasPressedThisFrame() => enabled && m_PressedFrame == Time.frameCount;

        public override string ToString() => actionMap != null ? $"{actionMap.name}/{name}" : name;

        // Applied by InputSystem at the start of a frame: a button reads 1; a value action follows the value given.
        internal void Press(Vector2 value)
        {
            if (type == InputActionType.Button)
                value = new Vector2(1f, 0f);
            else if (value == Vector2.zero)
            {
                Release();
                return;
            }
            if (!m_Held)
            {
                m_Held = true;
                m_Value = value;
                m_PressedFrame = Time.frameCount;
                Perform();
            }
            else if (value != m_Value)
            {
                m_Value = value;
                Perform();
            }
        }

        internal void Release()
        {
            if (m_Held)
                Cancel();
        }

        internal void ResetQuietly()
        {
            m_Held = false;
            m_Value = Vector2.zero;
            m_Phase = InputActionPhase.Waiting;
        }

        private void Perform()
        {
            m_Phase = InputActionPhase.Performed;
            Fire(performed, "performed");
        }

        private void Cancel()
        {
            m_Held = false;
            m_Value = Vector2.zero;
            m_Phase = InputActionPhase.Canceled;
            Fire(canceled, "canceled");
            m_Phase = InputActionPhase.Waiting;
        }

        // Like Unity, an exception in one callback is logged and the other callbacks still run.
        private void Fire(Action<CallbackContext> callbacks, string what)
        {
            if (callbacks == null)
                return;
            var context = new CallbackContext(this, m_Phase, m_Value);
            foreach (Action<CallbackContext> callback in callbacks.GetInvocationList())
            {
                try
                {
                    callback(context);
                }
                catch (Exception e)
                {
                    Debug.LogError($"{e.GetType().Name} while executing '{what}' callbacks of '{this}'\n{e}");
                }
            }
        }

        internal static TValue Convert<TValue>(InputAction action, Vector2 value) where TValue : struct
        {
            // A Button read as Vector2 gives (1, 0) in this stub, while Unity throws, since a
            // button's value is a float.
            if (typeof(TValue) == typeof(Vector2))
                return (TValue)(object)value;
            if (typeof(TValue) == typeof(float) && action.type != InputActionType.Value)
                return (TValue)(object)value.x;
            throw new InvalidOperationException($"Cannot read value of type '{typeof(TValue).Name}' from action '{action}' ({action.type})");
        }

        public struct CallbackContext
        {
            private readonly Vector2 m_Value;

            internal CallbackContext(InputAction action, InputActionPhase phase, Vector2 value)
            {
                this.action = action;
                this.phase = phase;
                m_Value = value;
            }

            public InputAction action { get; }
            public InputActionPhase phase { get; }
            public bool performed => phase == InputActionPhase.Performed;
            public bool canceled => phase == InputActionPhase.Canceled;

            public TValue ReadValue<TValue>() where TValue : struct => Convert<TValue>(action, m_Value);
        }
    }
}
