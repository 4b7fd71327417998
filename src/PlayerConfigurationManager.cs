using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Keeps the joined players and the match selections across scenes. Lives on the object that carries
/// the PlayerInputManager; every player that joins becomes a child of it, so the selection screens and
/// the battle find the players with GetComponentsInChildren&lt;PlayerInput&gt;().
/// </summary>
[RequireComponent(typeof(PlayerInputManager))]
public class PlayerConfigurationManager : MonoBehaviour
{
    private List<PlayerConfiguration> playerConfigs = new List<PlayerConfiguration>();
    private PlayerInputManager inputManager;

    public static PlayerConfigurationManager Instance { get; private set; }

    public int P1CharacterID { get; private set; }
    public int P2CharacterID { get; private set; }
    public int SelectedStageIndex { get; private set; }
    public string SelectedStage { get; private set; }

    private void Awake()
    {
        // Only the first manager survives; a copy placed in a later scene removes itself.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);

        inputManager = GetComponent<PlayerInputManager>();
        inputManager.onPlayerJoined += HandlePlayerJoin;
    }

    private void OnDestroy()
    {
        if (Instance != this)
        {
            return;
        }

        inputManager.onPlayerJoined -= HandlePlayerJoin;
        Instance = null;
    }

    /// <summary>
    /// The players in join order.
    /// </summary>
    public List<PlayerConfiguration> GetPlayerConfigs()
    {
        return playerConfigs;
    }

    private void HandlePlayerJoin(PlayerInput pi)
    {
        if (playerConfigs.Exists(c => ReferenceEquals(c.Input, pi)))
        {
            return;
        }

        // Parented here so the player survives scene loads with the manager.
        pi.transform.SetParent(transform);
        playerConfigs.Add(new PlayerConfiguration(pi));
    }

    public void SetCharacterIDs(int p1, int p2)
    {
        P1CharacterID = p1;
        P2CharacterID = p2;
    }

    public void SetSelectedStageIndex(int index)
    {
        SelectedStageIndex = index;
    }

    public void SetSelectedStage(string sceneName)
    {
        SelectedStage = sceneName;
    }

    /// <summary>
    /// Clears the characters and the stage chosen for the last match; the joined players stay.
    /// </summary>
    public void ResetPlayerState()
    {
        P1CharacterID = 0;
        P2CharacterID = 0;
        SelectedStageIndex = 0;
        SelectedStage = null;
    }
}
