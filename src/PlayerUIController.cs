/*
 * Drives one player's battle HUD each frame from that player's own state. Start asks the
 * PlayerUISpawner on the PlayerInputManager object to build the HUD for this player's index, then
 * gathers the spawned health, shield and round updaters. Update sets health to 0 during hitstun
 * and 1 otherwise. It also fills shield pips up to the current shield count and round pips up to
 * this player's points from RoundManager. Update does nothing until Start has found a health bar.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerUIController : MonoBehaviour
{
    // Properties that need to be updated
    private HealthUpdater playerHealth;
    private RoundManager roundManager;
    private List<ShieldUpdater> playerShields = new List<ShieldUpdater>();
    private List<RoundUpdater> playerRounds = new List<RoundUpdater>();

    // Player UI States
    PlayerStateMachine stateMachine;
    PlayerController controller;

    // Referring to either player1 or player2 for UI purposes
    private int playerIndex;
    private int maxShield;

    private void Start()
    {
        // Get relevant components
        stateMachine = GetComponent<PlayerStateMachine>();
        controller = GetComponent<PlayerController>();

        playerIndex = controller.GetPlayerIndex();
        maxShield = controller.GetPlayerShield();

        // The round manager and HUD spawner must both sit on the object named PlayerInputManager;
        // if Find returns null, the GetComponent calls throw.
        GameObject roundController = GameObject.Find("PlayerInputManager");
        roundManager = roundController.GetComponent<RoundManager>();
        PlayerUISpawner playerUISpawner = roundController.GetComponent<PlayerUISpawner>();

        // Spawn one player's HUD 
        playerUISpawner.SpawnPlayerUI(gameObject, playerIndex);

        // Assign relevant components for Player 1
        if (playerIndex == 1)
        {
            // Read only after SpawnPlayerUI, so the spawner's lists already hold this player's
            // newly created pieces.
            playerHealth = playerUISpawner.player1HealthUI.GetComponent<HealthUpdater>();

            foreach (GameObject shield in playerUISpawner.player1ShieldUI)
            {
                playerShields.Add(shield.GetComponent<ShieldUpdater>());
            }

            foreach (GameObject round in playerUISpawner.player1roundUI)
            {
                playerRounds.Add(round.GetComponent<RoundUpdater>());
            }
        }

        else if (playerIndex == 2)
        {
            playerHealth = playerUISpawner.player2HealthUI.GetComponent<HealthUpdater>();

            foreach (GameObject shield in playerUISpawner.player2ShieldUI)
            {
                playerShields.Add(shield.GetComponent<ShieldUpdater>());
            }

            foreach (GameObject round in playerUISpawner.player2roundUI)
            {
                playerRounds.Add(round.GetComponent<RoundUpdater>());
            }
        }


        // Set custom properties (UI directions)
        if (playerHealth != null)
        {
            playerHealth.FlipSlider(playerIndex);
            // Health is a two-state bar with a max of 1, shown full, and Update drops it to 0 only
            // during hitstun.
            playerHealth.SetMaxHealth(1);
        }
    }

    private void Update()
    {
        // An index other than 1 or 2 never sets playerHealth, so the HUD stays idle.
        if (playerHealth == null)
        {
            return;
        }

        playerHealth.UpdateHealth((stateMachine.CurrentState == PlayerState.Hitstun) ? 0 : 1);

        int shield = controller.GetPlayerShield();
        // Example: with three pips and shield 1, pip 0 is filled and pips 1 and 2 are emptied.
        for (int i = 0; i < playerShields.Count; i++)
        {
            // Enable filled shield spheres based on remaining shield
            if (i < shield)
            {
                playerShields[i].UpdateShield(1);
            }
            else
            {
                playerShields[i].UpdateShield(0);
            }
        }



        // Round UI
        if (roundManager != null)
        {
            // Example: two points over five round pips fill pips 0 and 1 and empty the rest.
            int roundWins = (playerIndex == 1) ? roundManager.GetPlayerOnePoints() : roundManager.GetPlayerTwoPoints();

            for (int i = 0; i < playerRounds.Count; i++)
            {
                if (i < roundWins)
                {
                    playerRounds[i].UpdateRound(1);
                }
                else
                {
                    playerRounds[i].UpdateRound(0);
                }
            }
        }
    }
}
