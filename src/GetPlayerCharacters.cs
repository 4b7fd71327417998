/*
 * Spawns one playable character per player when the fight scene starts. Awake picks two character
 * IDs, either from PlayerConfigurationManager or from the CharacterSo asset. Start then takes the
 * PlayerInput children of PlayerConfigurationManager and calls CreatePrefabs for the first two in
 * order. Each call maps an ID to a prefab and instantiates it on that player's control scheme and
 * first device. It then moves the object to the active scene's root and hands it to PlayerSpawner
 * and to the PlayerUISpawner on this object. The call order decides which ID, spawn slot and icon
 * slot each input receives.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

public class GetPlayerCharacters : MonoBehaviour
{
    [SerializeField] private PlayerSpawner PlayerSpawner;

    [SerializeField] private PlayerInputManager inputManager;

    [SerializeField] private GameObject AlmaPrefab;
    [SerializeField] private GameObject ChuckPrefab;
    [SerializeField] private GameObject VanessaPrefab;
    [SerializeField] private GameObject ToddPrefab;
    [SerializeField] private GameObject SunthiaPrefab;
    [SerializeField] private GameObject SchimbloPrefab;
    [SerializeField] private GameObject EnyoPrefab;

    public CharacterSO CharacterSo;

    int p1CharID;
    int p2CharID;
    private int playersProcessed = 0;
    PlayerInput[] playerInputs;

    void Awake()
    {
        // Both IDs being 0 is treated as no selection, so the asset is used instead. If only one
        // ID is nonzero, both are still taken from the manager.
        if (PlayerConfigurationManager.Instance != null && (PlayerConfigurationManager.Instance.P1CharacterID != 0 || PlayerConfigurationManager.Instance.P2CharacterID != 0))
        {
            p1CharID = PlayerConfigurationManager.Instance.P1CharacterID;
            p2CharID = PlayerConfigurationManager.Instance.P2CharacterID;
        }
        else
        {
            p1CharID = CharacterSo.p1Info.characterID;
            p2CharID = CharacterSo.p2Info.characterID;
        }
    }
    void Start()
    {
        // Start relies on PlayerConfigurationManager.Instance existing and holding at least two
        // PlayerInput children, even though Awake tolerates a missing instance.
        playerInputs = PlayerConfigurationManager.Instance.GetComponentsInChildren<PlayerInput>();

        CreatePrefabs(playerInputs[0]);
        Debug.Log("wackaFlacka");
        CreatePrefabs(playerInputs[1]);
    }

    private void CreatePrefabs(PlayerInput input)
    {
        Debug.Log(playersProcessed);
        // The counter is raised before it is read, so the first call sees 1 and uses p1CharID, and
        // the second sees 2 and uses p2CharID. Any later call leaves characterID at 0 and falls
        // through to the default.
        playersProcessed++;
        GameObject characterPrefab = null;
        int characterID = 0;

        if (playersProcessed == 1)
        {
            characterID = p1CharID;
        }
        else if (playersProcessed == 2)
        {
            characterID = p2CharID;
        }

        // The mapping goes by explicit ID, not field order: 6 gives Enyo and 7 gives Schimblo. Any
        // other value, including 0, logs a warning and uses AlmaPrefab.
        if (characterID == 1) { characterPrefab = AlmaPrefab; }
        else if (characterID == 2) { characterPrefab = ChuckPrefab; }
        else if (characterID == 3) { characterPrefab = VanessaPrefab; }
        else if (characterID == 4) { characterPrefab = ToddPrefab; }
        else if (characterID == 5) { characterPrefab = SunthiaPrefab; }
        else if (characterID == 6) { characterPrefab = EnyoPrefab; }
        else if (characterID == 7) { characterPrefab = SchimbloPrefab; }
        else
        {
            Debug.LogWarning($"Unknown characterID: {characterID}. Defaulting to AlmaPrefab.");
            characterPrefab = AlmaPrefab;
        }

        string scheme = input.currentControlScheme;
        // Only the first paired device is carried over. With no device, the overload without a
        // device argument is used.
        InputDevice device = input.devices.Count > 0 ? input.devices[0] : null;

        // Create a new PlayerInput instance for this character prefab
        PlayerInput p = 
            device != null
            ? PlayerInput.Instantiate(characterPrefab, -1, scheme, -1, device)
            : PlayerInput.Instantiate(characterPrefab, -1, scheme, -1);

        // Make sure it's at root level and in ACTIVE scene right away
        p.transform.SetParent(null);
        // MoveGameObjectToScene only accepts root objects, which is why the parent is cleared on
        // the line before.
        SceneManager.MoveGameObjectToScene(p.gameObject,
            SceneManager.GetActiveScene());

        // PlayerSpawner numbers players by how many times it has been called. Calling it in the
        // same order as playersProcessed keeps the spawn point, layers and icon slot in step.
        PlayerSpawner.SetupPlayer(p);
        gameObject.GetComponent<PlayerUISpawner>().SetCharacterIcons(characterID,playersProcessed);

    }
    /// <summary>
    /// These return the IDs fixed in Awake, which RoundManager reads when it records the match
    /// winner.
    /// </summary>
    public int GetPlayer1Character()
    {
        return p1CharID;
    }
    public int GetPlayer2Character()
    {
        return p2CharID;
    }
}
