/*
 * Runs a frame-driven fallback match loop, and only when the scene has no RoundManager. Each
 * LateUpdate reads both players' health, scores a point when one reaches exactly 0, and runs a
 * countdown. The countdown resets positions, shows a number, then "Ready" and "Go!", and finally
 * re-enables the PlayerController components. ManagePoints, BeginGame and the DelayedAction
 * coroutine share the points, gameState, timer and displayText fields. The fixed per-frame order
 * matters: read health, then score, then advance the countdown. Reaching five points shows the
 * winner's text and clears both scores.
 */
using TMPro;
using UnityEngine;

public class Monkey : MonoBehaviour {
    /// <summary>
    /// gameState starts at startGame, its default value, so the first BeginGame call resets the
    /// players and starts the countdown.
    /// </summary>
    public enum currentState {
        startGame,
        settingMatch,
        matchProgressing
    }

    public GameObject[] players;
    GameObject playerOne;
    GameObject playerTwo;

    [Header("Player Positions")]
    [SerializeField] private Transform player1SpawnPoint;
    [SerializeField] private Transform player2SpawnPoint;

    bool endMatch = false;
    public bool startGame = false;
    bool displayText = false;
    int playerOneHealth;
    int playerTwoHealth;
    int playerOnePoints;
    int playerTwoPoints;

    [Header("Text Place Holders")]
    public TMP_Text winText;
    public TMP_Text matchIndicator;

    string winner;

    float timer;

    currentState gameState;

    // Called when the script instance is first created
    void Awake () {
        // Disabling here means Start and LateUpdate never run, so this loop never competes with
        // RoundManager.
        if (FindFirstObjectByType<RoundManager>() != null) {
            enabled = false;
            return;
        }

        if (matchIndicator != null) {
            matchIndicator.text = "";
        }
    }

    // Called on the first frame
    void Start () {
        // The search runs once. Index 0 is treated as player one, and every later method does
        // nothing unless exactly two tagged objects were found.
        players = GameObject.FindGameObjectsWithTag("Player");

        playerOnePoints = 0;
        playerTwoPoints = 0;
        startGame = true;

        winner = "";
        winText.text = winner;
    }

    // Called every frame after Update
    void LateUpdate () {
        GrabPlayerInfo();
        ManagePoints();
        BeginGame();
    }

    void ManagePoints () {
        if (players.Length == 2) {
            if (playerOnePoints < 5 && playerTwoPoints < 5) {
                // Health must equal 0 exactly. If both players reach 0 on the same frame, only
                // player two scores, because player one's check comes first.
                if (playerOneHealth == 0) {
                    playerTwoPoints = playerTwoPoints + 1;

                    // A fifth point means the match was just won. The reset then waits 6 s
                    // instead of 2 s, so the win text stays readable.
                    if (playerTwoPoints == 5) {
                        StartCoroutine(DelayedAction(6f));
                    }
                    else {
                        StartCoroutine(DelayedAction(2f));
                    }
                    players[0].GetComponent<PlayerController>().SetPlayerHealth();
                    players[1].GetComponent<PlayerController>().SetPlayerHealth();
                }
                else if (playerTwoHealth == 0) {
                    playerOnePoints = playerOnePoints + 1;

                    if (playerOnePoints == 5) {
                        StartCoroutine(DelayedAction(6f));
                    }
                    else {
                        StartCoroutine(DelayedAction(2f));
                    }
                    players[0].GetComponent<PlayerController>().SetPlayerHealth();
                    players[1].GetComponent<PlayerController>().SetPlayerHealth();
                }
            }
            else {
                EndGame();
            }
        }
    }

    void GrabPlayerInfo () {
        if (players.Length == 2) {
            playerOne = players[0];
            playerTwo = players[1];

            playerOneHealth = playerOne.GetComponent<PlayerController>().GetPlayerHealth();
            playerTwoHealth = playerTwo.GetComponent<PlayerController>().GetPlayerHealth();
        }
    }

    /// <summary>
    /// After the delay, gameState returns to startGame. The next BeginGame call then resets
    /// positions and restarts the countdown.
    /// </summary>
    System.Collections.IEnumerator DelayedAction(float delayTime) {
        yield return new WaitForSeconds(delayTime);

        winner = "";
        winText.text = winner;
        gameState = currentState.startGame;
    }

    public int GetPlayerOnePoints () {
        return playerOnePoints;
    }
    public int GetPlayerTwoPoints () {
        return playerTwoPoints;
    }
    public bool endMatchCheck () {
        return endMatch;
    }

    /// <summary>
    /// Positions are restored and PlayerController is disabled, so nobody can move until "Go!" ends
    /// and BeginGame re-enables them.
    /// </summary>
    void ResetPlayers () {
        players[0].GetComponent<PlayerController>().StopMovementSpeed();
        players[1].GetComponent<PlayerController>().StopMovementSpeed();

        players[0].transform.position = player1SpawnPoint.position;
        players[1].transform.position = player2SpawnPoint.position;

        players[0].GetComponent<PlayerController>().SetPlayerHealth();
        players[1].GetComponent<PlayerController>().SetPlayerHealth();

        // Disable player controllers during countdown
        players[0].GetComponent<PlayerController>().enabled = false;
        players[1].GetComponent<PlayerController>().enabled = false;
    }


    void BeginGame () {
        if (players.Length == 2) {

            // The scores are cleared the first frame either is nonzero while startGame is still
            // true. That includes the same frame a point is added, since BeginGame runs after
            // ManagePoints. Start raises the flag, and it is public, so other code can raise it
            // again to zero the scores.
            if ((playerOnePoints != 0 || playerTwoPoints != 0) && startGame) {
                playerOnePoints = 0;
                playerTwoPoints = 0;
                startGame = false;
            }

            // Initial setup when gameState is explicitly startGame
            if (gameState == currentState.startGame) {
                ResetPlayers();
            }

            // Start the countdown, only if not already displaying text
            if (timer == 0 && gameState == currentState.startGame && !displayText) {
                timer = 4;
                gameState = currentState.settingMatch;
            }
            else if (gameState == currentState.settingMatch) {
                // The text is the floor of the timer. Starting at 4, the first frame shows "4" and
                // later frames show 3, 2 and 1 until Counting snaps the timer to 0.
                matchIndicator.text = Mathf.FloorToInt((timer) % 60).ToString();
                timer = Counting(timer);

                if (timer == 0) {
                    displayText = true;
                    matchIndicator.text = "Ready";

                    gameState = currentState.matchProgressing;
                }
            }

            // Handle "Ready" and "Go!" text display after countdown
            if (displayText && gameState == currentState.matchProgressing) {
                // On the frame the countdown ends, the timer is set to 2 and the method returns.
                // Counting zeroes it once it falls to 1, so "Ready" and then "Go!" each stay on
                // screen about one second.
                if (matchIndicator.text == "Ready" && timer == 0) {
                    timer = 2;
                    return;
                }
                timer = Counting(timer);

                if (timer == 0 && matchIndicator.text == "Ready") {
                    matchIndicator.text = "Go!";
                    timer = 2;
                    return;
                }

                if (matchIndicator.text == "Go!" && timer == 0) {
                    matchIndicator.text = "";
                    displayText = false;

                    players[0].GetComponent<PlayerController>().enabled = true;
                    players[1].GetComponent<PlayerController>().enabled = true;
                }
            }
        }
    }

    /// <summary>
    /// ManagePoints calls this only once a player has 5 points, on the frame after that point was
    /// scored. The 6 s DelayedAction started then clears this text later.
    /// </summary>
    void EndGame () {
        if (playerOnePoints == 5) { winner = "Player One"; }
        else if (playerTwoPoints == 5) { winner = "Player Two"; }

        winText.text = winner + " Wins!";

        playerOnePoints = 0;
        playerTwoPoints = 0;
    }

    /// <summary>
    /// At 60 fps a timer of 2 loses about 0.0167 a frame and passes 1 after roughly 60 frames. From
    /// there it returns exactly 0, which lets callers compare with == 0 safely.
    /// </summary>
    float Counting (float timeElapsed) {
        if (timeElapsed > 1) {
            Mathf.FloorToInt((timeElapsed) % 60);
            timeElapsed -= Time.deltaTime;
        }
        else {
            timeElapsed = 0;
        }
        return timeElapsed;
    }
}
