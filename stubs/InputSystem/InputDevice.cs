// Stands in for Unity: the Input System's devices (InputDevice, Keyboard, Gamepad) and ButtonControl.
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem
{
    public class InputDevice
    {
        public int deviceId { get; }
        public string name { get; }

        internal InputDevice(int deviceId, string name)
        {
            this.deviceId = deviceId;
            this.name = name;
        }

        public virtual void MakeCurrent()
        {
        }

        public override string ToString() => $"{name} (id {deviceId})";
    }

    public class Keyboard : InputDevice
    {
        public ButtonControl escapeKey { get; }

        internal Keyboard(int deviceId) : base(deviceId, "Keyboard")
        {
            escapeKey = new ButtonControl("escape", this);
        }

        public static Keyboard current => InputSystem.s_Keyboard ?? (Keyboard)InputSystem.GetDevice(InputSystem.KeyboardDeviceId);

        public override void MakeCurrent() => InputSystem.s_Keyboard = this;
    }

    public class Gamepad : InputDevice
    {
        public ButtonControl buttonEast { get; }

        internal Gamepad(int deviceId) : base(deviceId, "Gamepad" + deviceId)
        {
            buttonEast = new ButtonControl("buttonEast", this);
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

        public string name { get; }
        public InputDevice device { get; }

        internal ButtonControl(string name, InputDevice device)
        {
            this.name = name;
            this.device = device;
        }

        // A key pressed by the host is down for one frame only.
        public bool isPressed => pressedFrame == Time.frameCount;
        public bool wasPressedThisFrame => pressedFrame == Time.frameCount;
        public bool wasReleasedThisFrame => pressedFrame >= 0 && pressedFrame == Time.frameCount - 1;

        public override string ToString() => $"{device?.name}/{name}";
    }
}
