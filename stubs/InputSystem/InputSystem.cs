// Stands in for Unity: the Input System package's static InputSystem, plus the host's way to press and release actions on devices.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem
{
    public static class InputSystem
    {
        private struct QueuedInput
        {
            public int deviceId;
            public string actionName;
            public Vector2 value;
            public bool press;
            public ButtonControl control;
        }

        private static readonly List<QueuedInput> s_Queue = new List<QueuedInput>();
        private static readonly Dictionary<int, InputDevice> s_Devices = new Dictionary<int, InputDevice>();
        internal static readonly List<InputAction> s_EnabledActions = new List<InputAction>();
        internal static readonly List<PlayerInput> s_AwakeInputs = new List<PlayerInput>();
        internal static readonly List<PlayerInput> s_ActivePlayers = new List<PlayerInput>();
        internal static PlayerInputManager s_Manager;
        internal static Keyboard s_Keyboard;
        internal static Gamepad s_Gamepad;

        public const int KeyboardDeviceId = 100;

        static InputSystem()
        {
            Engine.FrameStarted += ApplyQueued;
            Engine.ResetDone += ResetState;
        }

        // Host API: the action named actionName is pressed on the device, from the start of the next frame.
        public static void Press(int deviceId, string actionName, Vector2 value = default)
        {
            s_Queue.Add(new QueuedInput { deviceId = deviceId, actionName = actionName, value = value, press = true });
        }

        public static void Release(int deviceId, string actionName)
        {
            s_Queue.Add(new QueuedInput { deviceId = deviceId, actionName = actionName, press = false });
        }

        // Host API: a key or button is down for the next frame only (e.g. Keyboard.current.escapeKey).
        public static void PressKey(ButtonControl control)
        {
            s_Queue.Add(new QueuedInput { control = control, press = true });
        }

        /// <summary>
        /// An ID with no device gets a new one here, a Keyboard for KeyboardDeviceId and a Gamepad
        /// for any other, made current at once; Unity's GetDeviceById returns null for such an ID.
        /// </summary>
        public static InputDevice GetDevice(int deviceId)
        {
            if (!s_Devices.TryGetValue(deviceId, out var device))
            {
                if (deviceId == KeyboardDeviceId)
                    device = new Keyboard(deviceId);
                else
                    device = new Gamepad(deviceId);
                s_Devices[deviceId] = device;
                device.MakeCurrent();
            }
            return device;
        }

        private static void ApplyQueued()
        {
            var queued = s_Queue.ToArray();
            s_Queue.Clear();
            foreach (var input in queued)
            {
                if (input.control != null)
                {
                    input.control.pressedFrame = Time.frameCount;
                    input.control.device?.MakeCurrent();
                    continue;
                }
                var device = GetDevice(input.deviceId);
                device.MakeCurrent();
                foreach (var action in s_EnabledActions.ToArray())
                {
                    if (!action.enabled || !string.Equals(action.name, input.actionName, StringComparison.OrdinalIgnoreCase))
                        continue;
                    var owner = OwnerOf(action);
                    if (owner != null && !owner.devices.Any(d => d.deviceId == device.deviceId))
                        continue;
                    if (input.press)
                        action.Press(input.value);
                    else
                        action.Release();
                }
            }
        }

        // The PlayerInput whose own copy of the actions holds this action, or null for a shared asset.
        internal static PlayerInput OwnerOf(InputAction action)
        {
            var asset = action.actionMap?.asset;
            if (ReferenceEquals(asset, null))
                return null;
            return s_AwakeInputs.FirstOrDefault(p => ReferenceEquals(p.actions, asset));
        }

        private static void ResetState()
        {
            foreach (var action in s_EnabledActions.ToArray())
                action.ResetQuietly();
            s_EnabledActions.Clear();
            s_Queue.Clear();
            s_Devices.Clear();
            s_AwakeInputs.Clear();
            s_ActivePlayers.Clear();
            s_Manager = null;
            s_Keyboard = null;
            s_Gamepad = null;
        }
    }
}
