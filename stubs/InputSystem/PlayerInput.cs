// Stands in for Unity: the Input System's PlayerInput component (its own copy of the actions, paired devices, action maps).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.InputSystem.UI;

namespace UnityEngine.InputSystem
{
    /// <summary>
    /// Unlike Unity's, this PlayerInput sends no messages or events to other components when its
    /// actions fire.
    /// </summary>
    public class PlayerInput : MonoBehaviour
    {
        [SerializeField] private InputActionAsset m_Actions;
        [SerializeField] private string m_DefaultActionMap;
        [SerializeField] private InputSystemUIInputModule m_UIInputModule;

        private InputActionMap m_CurrentActionMap;
        private List<InputDevice> m_Devices = new List<InputDevice>();
        private string m_CurrentControlScheme;
        private int m_PlayerIndex = -1;
        private bool m_InputActive;

        private InitData m_Init;
        private static InitData s_Init;

        private class InitData
        {
            public int playerIndex;
            public string controlScheme;
            public InputDevice device;
        }

        public static IReadOnlyList<PlayerInput> all => InputSystem.s_ActivePlayers;

        private bool isAwake => InputSystem.s_AwakeInputs.Contains(this);

        // Once awake, a PlayerInput works on its own copy of the asset it is given, as Unity's does.
        public InputActionAsset actions
        {
            get => m_Actions;
            set
            {
                if (!isAwake)
                {
                    m_Actions = value;
                    return;
                }
                if (m_InputActive)
                    DeactivateInput();
                m_CurrentActionMap = null;
                m_Actions = value != null ? value.Copy() : null;
                if (isActiveAndEnabled)
                    ActivateInput();
            }
        }

        public string defaultActionMap
        {
            get => m_DefaultActionMap;
            set
            {
                m_DefaultActionMap = value;
                if (m_InputActive && m_CurrentActionMap == null)
                    ActivateInput();
            }
        }

        public InputActionMap currentActionMap
        {
            get => m_CurrentActionMap;
            set
            {
                var oldMap = m_CurrentActionMap;
                m_CurrentActionMap = null;
                oldMap?.Disable();
                m_CurrentActionMap = value;
                m_CurrentActionMap?.Enable();
            }
        }

        public string currentControlScheme => m_CurrentControlScheme;
        public IReadOnlyList<InputDevice> devices => m_Devices;
        public int playerIndex => m_PlayerIndex;

        public InputSystemUIInputModule uiInputModule
        {
            get => m_UIInputModule;
            // Only stores the module; Unity's setter also gives the module this player's actions
            // asset.
            set => m_UIInputModule = value;
        }

        public void SwitchCurrentActionMap(string mapNameOrId)
        {
            if (!m_InputActive)
            {
                Debug.LogError($"Cannot switch to actions '{mapNameOrId}'; input is not enabled");
                return;
            }
            var map = m_Actions.FindActionMap(mapNameOrId);
            if (map == null)
            {
                Debug.LogError($"Cannot find action map '{mapNameOrId}' in actions '{m_Actions}'");
                return;
            }
            currentActionMap = map;
        }

        public void ActivateInput()
        {
            m_InputActive = true;
            if (m_CurrentActionMap == null && m_Actions != null && !string.IsNullOrEmpty(m_DefaultActionMap))
                SwitchCurrentActionMap(m_DefaultActionMap);
            else
                m_CurrentActionMap?.Enable();
        }

        public void DeactivateInput()
        {
            m_Actions?.Disable();
            m_InputActive = false;
        }

        // Unity makes the copy active (SetActive(true)) and hands it the index, scheme and device when it
        // wakes; inside Engine.Build the copy wakes later, so they wait on the copy itself.
        public static PlayerInput Instantiate(GameObject prefab, int playerIndex = -1, string controlScheme = null, int splitScreenIndex = -1, InputDevice pairWithDevice = null)
        {
            if (prefab == null)
                throw new ArgumentNullException(nameof(prefab));
            // splitScreenIndex goes nowhere here; Unity keeps it for the manager's split-screen
            // layout.
            var init = new InitData { playerIndex = playerIndex, controlScheme = controlScheme, device = pairWithDevice };
            GameObject instance;
            s_Init = init;
            try
            {
                instance = Object.Instantiate(prefab);
                instance.SetActive(true);
            }
            finally
            {
                s_Init = null;
            }
            var playerInput = instance.GetComponentInChildren<PlayerInput>(true);
            if (playerInput == null)
            {
                DestroyImmediate(instance);
                Debug.LogError("The GameObject does not have a PlayerInput component");
                return null;
            }
            if (!playerInput.isAwake)
                playerInput.m_Init = init;
            return playerInput;
        }

        private void Awake()
        {
            var init = s_Init ?? m_Init;
            s_Init = null;
            m_Init = null;
            InputSystem.s_AwakeInputs.Add(this);
            m_CurrentActionMap = null;
            m_InputActive = false;
            m_Devices = new List<InputDevice>();
            m_PlayerIndex = init != null ? init.playerIndex : -1;
            m_CurrentControlScheme = init?.controlScheme;
            // Only a device passed to Instantiate is paired; Unity's PlayerInput also pairs
            // devices on its own, matching the control scheme or picking from the available
            // devices.
            if (init?.device != null)
                m_Devices.Add(init.device);
            if (m_Actions != null)
                m_Actions = m_Actions.Copy();
        }

        private void OnEnable()
        {
            if (m_PlayerIndex < 0)
            {
                int index = 0;
                while (InputSystem.s_ActivePlayers.Any(p => p.m_PlayerIndex == index))
                    index++;
                m_PlayerIndex = index;
            }
            ActivateInput();
            InputSystem.s_ActivePlayers.Add(this);
            InputSystem.s_ActivePlayers.Sort((a, b) => a.m_PlayerIndex.CompareTo(b.m_PlayerIndex));
            var manager = InputSystem.s_Manager;
            if (manager != null)
                manager.NotifyPlayerJoined(this);
        }

        private void OnDisable()
        {
            // No manager is told here; in Unity, disabling a PlayerInput raises the manager's
            // onPlayerLeft.
            DeactivateInput();
            InputSystem.s_ActivePlayers.Remove(this);
        }

        private void OnDestroy()
        {
            InputSystem.s_AwakeInputs.Remove(this);
        }
    }
}
