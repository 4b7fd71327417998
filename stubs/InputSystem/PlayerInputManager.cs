// Stands in for Unity: the Input System's PlayerInputManager (joins players from a prefab, raises onPlayerJoined).
using System;
using System.Linq;

namespace UnityEngine.InputSystem
{
    public class PlayerInputManager : MonoBehaviour
    {
        [SerializeField] private GameObject m_PlayerPrefab;

        /// <summary>
        /// Only the join event exists here; Unity's manager also has onPlayerLeft.
        /// </summary>
        public event Action<PlayerInput> onPlayerJoined;

        public static PlayerInputManager instance => InputSystem.s_Manager;

        public GameObject playerPrefab
        {
            get => m_PlayerPrefab;
            set => m_PlayerPrefab = value;
        }

        public PlayerInput JoinPlayer(int playerIndex = -1, int splitScreenIndex = -1, string controlScheme = null, InputDevice pairWithDevice = null)
        {
            if (m_PlayerPrefab == null)
            {
                Debug.LogError("playerPrefab must be set in order to be able to join new players");
                return null;
            }
            // No maximum player count is checked here; Unity's refuses to join once maxPlayerCount
            // is reached.
            if (playerIndex >= 0 && PlayerInput.all.Any(p => p.playerIndex == playerIndex))
            {
                Debug.LogError($"Player index #{playerIndex} is already taken");
                return null;
            }
            return PlayerInput.Instantiate(m_PlayerPrefab, playerIndex, controlScheme, splitScreenIndex, pairWithDevice);
        }

        // Every PlayerInput that becomes enabled while a manager exists counts as joining, as in Unity.
        internal void NotifyPlayerJoined(PlayerInput player) => Raise(onPlayerJoined, player, "onPlayerJoined");

        private static void Raise(Action<PlayerInput> callbacks, PlayerInput player, string what)
        {
            if (callbacks == null)
                return;
            foreach (Action<PlayerInput> callback in callbacks.GetInvocationList())
            {
                try
                {
                    callback(player);
                }
                catch (Exception e)
                {
                    Debug.LogError($"{e.GetType().Name} while executing '{what}' callbacks\n{e}");
                }
            }
        }

        private void OnEnable()
        {
            if (InputSystem.s_Manager == null)
                InputSystem.s_Manager = this;
            else if (InputSystem.s_Manager != this)
                Debug.LogWarning("Multiple PlayerInputManagers in the game. There should only be one PlayerInputManager");
        }

        private void OnDisable()
        {
            if (InputSystem.s_Manager == this)
                InputSystem.s_Manager = null;
        }
    }
}
