// Stands in for Unity: the Input System's devices (InputDevice, Keyboard, Gamepad) and ButtonControl.
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem
{
    public class InputDevice
    {
        public int deviceId { get; }

        internal InputDevice(int deviceId)
        {
            this.deviceId = deviceId;
        }

        public virtual void MakeCurrent()
        {
        }
    }

    public class Keyboard : InputDevice
    {
        public ButtonControl escapeKey { get; }

        internal Keyboard(int deviceId) : base(deviceId)
        {
            escapeKey = new ButtonControl(this);
        }

        /// <summary>
        /// When no keyboard exists this stub creates one, whereas Unity's Keyboard.current is null
        /// without a keyboard.
        /// </summary>
        public static Keyboard current => InputSystem.s_Keyboard ?? (Keyboard)InputSystem.GetDevice(InputSystem.KeyboardDeviceId);

        public override void MakeCurrent() => InputSystem.s_Keyboard = this;
    }

    public class Gamepad : InputDevice
    {
        public ButtonControl buttonEast { get; }

        internal Gamepad(int deviceId) : base(deviceId)
        {
            buttonEast = new ButtonControl(this);
        }

        public static Gamepad current => InputSystem.s_Gamepad;

        public override void MakeCurrent() => InputSystem.s_Gamepad = this;
    }
}

namespace UnityEngine.InputSystem.Controls
{
    public class ButtonControl
    {
        internal int pressedFrame = -1;

        public InputDevice device { get; }

        internal ButtonControl(InputDevice device)
        {
            this.device = device;
        }

        // A key pressed by the host is down for one frame only.
        public bool wasPressedThisFrame => pressedFrame == Time.frameCount;
    }
}
