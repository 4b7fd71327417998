/*
 * Builds the battle HUD one player at a time and keeps references so PlayerUIController can find
 * the pieces. SpawnPlayerUI creates a health bar, one shield pip per shield the player's
 * PlayerController reports, and five round pips. Each piece is reparented under the battle canvas
 * with its world position kept and appended to that player's lists. Player 1's pieces anchor
 * top-left with positive scale and extend rightward, while player 2's anchor top-right with X
 * scale negated and extend leftward. An index other than 1 or 2 spawns nothing. SetCharacterIcons
 * separately sets a player's portrait and name label from a character ID.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PlayerUISpawner : MonoBehaviour
{
    // Prefab to spawn 
    [SerializeField] private GameObject playerHealth;
    [SerializeField] private GameObject playerShield; // sphere UI pips for shield
    [SerializeField] private GameObject playerRounds; // star UI pips for rounds won


    /// <summary>
    /// uiScale becomes each piece's uniform local scale under the canvas; spacingMultiplier is the
    /// world-space X gap between neighbouring pips.
    /// </summary>
    [Header("UI Adjustment Settings")]
    [SerializeField] public float uiScale = 100f;
    [SerializeField] public float spacingMultiplier = 0.4f;

    // Reference to player 1's and player 2's UI
    [HideInInspector] public List<GameObject> player1ShieldUI = new List<GameObject>();
    /// <summary>
    /// These lists only grow: SpawnPlayerUI appends without clearing, so a second call for the same
    /// player adds a second set of pips.
    /// </summary>
    [HideInInspector] public List<GameObject> player1roundUI = new List<GameObject>();

    [HideInInspector] public List<GameObject> player2ShieldUI = new List<GameObject>();
    [HideInInspector] public List<GameObject> player2roundUI = new List<GameObject>();

    // Spawn points for player 1's and player 2's UI
    [SerializeField] private Transform healthSpawn1;
    [SerializeField] private Transform shieldSpawn1;
    [SerializeField] private Transform roundSpawn1;

    [SerializeField] private Transform healthSpawn2;
    [SerializeField] private Transform shieldSpawn2;
    [SerializeField] private Transform roundSpawn2;

    // Storage points for in-game UIs
    [SerializeField] private GameObject battleUICanvas;

    // Character Icons
    [SerializeField] private Sprite almaIcon;
    [SerializeField] private Sprite chuckIcon;
    [SerializeField] private Sprite vanessaIcon;
    [SerializeField] private Sprite toddIcon;
    [SerializeField] private Sprite sunthiaIcon;
    [SerializeField] private Sprite schimbloIcon;
    [SerializeField] private Sprite enyoIcon;

    /// <summary>
    /// Set by SpawnPlayerUI; these stay null until that player's HUD has been spawned.
    /// </summary>
    [HideInInspector] public GameObject player1HealthUI;
    [HideInInspector] public GameObject player2HealthUI;

    [SerializeField] private GameObject p1Icon;
    [SerializeField] private GameObject p2Icon;

    [SerializeField] private TextMeshProUGUI p1Name;
    [SerializeField] private TextMeshProUGUI p2Name;

    /// <summary>
    /// Maps IDs 1 to 7 to an icon and a display name. Any other ID logs a warning and shows Alma's
    /// icon with an empty name.
    /// </summary>
    public void SetCharacterIcons(int characterID, int playerID)
    {
        Sprite icon;
        string characterName = "";

        if (characterID == 1)
        {
            icon = almaIcon;
            characterName = "Alma";
        }

        else if (characterID == 2)
        {
            icon = chuckIcon;
            characterName = "Chuck";
        }

        else if (characterID == 3)
        {
            icon = vanessaIcon;
            characterName = "Vanessa";
        }

        else if (characterID == 4)
        {
            icon = toddIcon;
            characterName = "Todd";
        }

        else if (characterID == 5)
        {
            icon = sunthiaIcon;
            characterName = "Sunthia";
        }

        else if (characterID == 6)
        {
           icon = enyoIcon;
           characterName = "Enyo";
        }

        else if (characterID == 7)
        {
            icon = schimbloIcon;
            characterName = "Schimblo";
        }
        else
        {
            // fallback if the passed-in int is out of range
            Debug.LogWarning($"Unknown characterID: {characterID}. Defaulting to AlmaPrefab.");
            icon = almaIcon;
        }

        // Any playerID other than 1 writes into player 2's icon and name.
        if (playerID == 1)
        {
            p1Icon.GetComponent<Image>().sprite = icon;
            p1Name.text = characterName;
        }
        else
        {
            p2Icon.GetComponent<Image>().sprite = icon;
            p2Name.text = characterName;
        }
    }

    /// <summary>
    /// Must run once for each player before PlayerUIController reads the lists.
    /// </summary>
    public void SpawnPlayerUI(GameObject player, int playerIndex)
    {
        // Since all characters have 5 available rounds for this version of the game, it will be set to 5 by default
        int rounds = 5;
        // reverseHudScale negates X so player 2's pieces are mirrored horizontally.
        var hudScale = new Vector3(uiScale, uiScale, uiScale);
        var reverseHudScale = new Vector3(-uiScale, uiScale, uiScale);

        // Player 1's UI
        if (playerIndex == 1)
        {
            // Spawn HealthBar
            int shieldCount = player.GetComponent<PlayerController>().GetPlayerShield();
            // The shield count read above fixes how many pips exist; PlayerUIController later
            // fills them against the live shield value.
            player1HealthUI = Instantiate(playerHealth, healthSpawn1.position, healthSpawn1.rotation);

            // Set anchor to the left
            player1HealthUI.GetComponent<RectTransform>().anchorMax = new Vector2(0, 1);
            player1HealthUI.GetComponent<RectTransform>().anchorMin = new Vector2(0, 1);

            // worldPositionStays true keeps the spawn point's world position. Scale is set
            // afterwards, so hudScale ends up as the local scale under the canvas.
            player1HealthUI.transform.SetParent(battleUICanvas.transform, true);

            player1HealthUI.transform.localScale = hudScale;

            // Spawn Shields, store in shield array
            for (int i = 0; i < shieldCount; i++)
            {
                // Each pip is offset i × spacingMultiplier to the right of shieldSpawn1; with 0.4
                // that gives 0, 0.4, 0.8 and so on.
                GameObject shield = Instantiate(playerShield, shieldSpawn1.position, shieldSpawn1.rotation);
                player1ShieldUI.Add(shield);
                shield.transform.SetParent(battleUICanvas.transform, true);

                shield.GetComponent<RectTransform>().anchorMax = new Vector2(0, 1);
                shield.GetComponent<RectTransform>().anchorMin = new Vector2(0, 1);

                // Align each shield UI horizontally with the last shield
                shield.transform.position = shieldSpawn1.position + new Vector3((i * spacingMultiplier), 0f, 0f);
                shield.transform.localScale = hudScale;
            }

            //Spawn Rounds, store in round array
            for (int i = 0; i < rounds; i++)
            {
                // Offset is (i − 0.2) × spacingMultiplier; with 0.4 the five pips sit at −0.08,
                // 0.32, 0.72, 1.12 and 1.52 from roundSpawn1.
                GameObject round = Instantiate(playerRounds, roundSpawn1.position, roundSpawn1.rotation);

                player1roundUI.Add(round);
                round.transform.SetParent(battleUICanvas.transform, true);

                round.GetComponent<RectTransform>().anchorMax = new Vector2(0, 1);
                round.GetComponent<RectTransform>().anchorMin = new Vector2(0, 1);

                // Add a buffer to position rounds slightly beneath health and shield
                round.transform.position = roundSpawn1.position + new Vector3(((i - 0.2f) * spacingMultiplier), 0f, 0f);
                round.transform.localScale = hudScale;
            }
        }

        // Player 2's UI
        else if (playerIndex == 2)
        {
            // Spawn HealthBar
            int shieldCount = player.GetComponent<PlayerController>().GetPlayerShield();
            // Player 2 mirrors player 1, with top-right anchors, an X-negated scale and pips
            // stepping left.
            player2HealthUI = Instantiate(playerHealth, healthSpawn2.position, healthSpawn2.rotation);

            // Set anchor to the right
            player2HealthUI.GetComponent<RectTransform>().anchorMax = new Vector2(1, 1);
            player2HealthUI.GetComponent<RectTransform>().anchorMin = new Vector2(1, 1);

            player2HealthUI.transform.SetParent(battleUICanvas.transform, true);
            player2HealthUI.transform.localScale = reverseHudScale;

            // Spawn Shields, store in shield array
            for (int i = 0; i < shieldCount; i++)
            {
                // The offset is negated, so with 0.4 the pips sit at 0, −0.4 and −0.8 from
                // shieldSpawn2.
                GameObject shield = Instantiate(playerShield, shieldSpawn2.position, shieldSpawn2.rotation);
                player2ShieldUI.Add(shield);
                shield.transform.SetParent(battleUICanvas.transform, true);

                shield.GetComponent<RectTransform>().anchorMax = new Vector2(1, 1);
                shield.GetComponent<RectTransform>().anchorMin = new Vector2(1, 1);

                // Align each shield UI horizontally with the last shield
                shield.transform.position = shieldSpawn2.position + new Vector3((-i * spacingMultiplier), 0f, 0f);
                shield.transform.localScale = reverseHudScale;
            }

            //Spawn Rounds, store in round array
            for (int i = 0; i < rounds; i++)
            {
                // Offset is −(i − 0.2) × spacingMultiplier; with 0.4 the pips sit at 0.08, −0.32,
                // −0.72, −1.12 and −1.52 from roundSpawn2.
                GameObject round = Instantiate(playerRounds, roundSpawn2.position, roundSpawn2.rotation);

                player2roundUI.Add(round);
                round.transform.SetParent(battleUICanvas.transform, true);

                round.GetComponent<RectTransform>().anchorMax = new Vector2(1, 1);
                round.GetComponent<RectTransform>().anchorMin = new Vector2(1, 1);

                // Add a buffer to position rounds slightly beneath health and shield
                round.transform.position = roundSpawn2.position + new Vector3((-(i - 0.2f) * spacingMultiplier), 0f, 0f);
                round.transform.localScale = reverseHudScale;

            }

        }
    }
}
