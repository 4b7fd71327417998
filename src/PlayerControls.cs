using UnityEngine;
using UnityEngine.InputSystem;
using ActionType = UnityEngine.InputSystem.InputActionType;

/// <summary>
/// The game's input actions, in the shape of the class Unity generates from PlayerControls.inputactions.
/// Move actions carry a Vector2; the others are buttons. Devices press them by name.
/// </summary>
public class PlayerControls
{
    private readonly InputActionMap m_GameplayControls;

    public InputActionAsset asset { get; }

    /// <summary>
    /// Builds the maps in code. Map names must be unique in the asset and action names unique in a
    /// map, because adding a duplicate throws.
    /// </summary>
    public PlayerControls()
    {
        asset = ScriptableObject.CreateInstance<InputActionAsset>();
        asset.name = "PlayerControls";

        m_GameplayControls = asset.AddActionMap("GameplayControls");
        m_GameplayControls.AddAction("Move", ActionType.Value);
        m_GameplayControls.AddAction("Attack", ActionType.Button);
        m_GameplayControls.AddAction("Block", ActionType.Button);
        m_GameplayControls.AddAction("Menu", ActionType.Button);

        // Move also exists in GameplayControls, so a bare "Move" finds the gameplay one. Use
        // "CharSelect/Move" to reach this map.
        InputActionMap charSelect = asset.AddActionMap("CharSelect");
        charSelect.AddAction("Move", ActionType.Value);
        charSelect.AddAction("Confirm", ActionType.Button);
        charSelect.AddAction("Cancel", ActionType.Button);
        charSelect.AddAction("NextSong", ActionType.Button);

        // Cancel also exists in CharSelect, so name the map to reach this one.
        InputActionMap ui = asset.AddActionMap("UI");
        ui.AddAction("Cancel", ActionType.Button);
    }

    /// <summary>
    /// Returns a new wrapper on each read; every wrapper acts on this instance's one
    /// GameplayControls map.
    /// </summary>
    public GameplayControlsActions GameplayControls => new GameplayControlsActions(this);

    public struct GameplayControlsActions
    {
        private readonly PlayerControls m_Wrapper;

        public GameplayControlsActions(PlayerControls wrapper)
        {
            m_Wrapper = wrapper;
        }

        /// <summary>
        /// Touches only GameplayControls; CharSelect and UI keep their state.
        /// </summary>
        public void Enable()
        {
            m_Wrapper.m_GameplayControls.Enable();
        }

        public void Disable()
        {
            m_Wrapper.m_GameplayControls.Disable();
        }
    }
}
