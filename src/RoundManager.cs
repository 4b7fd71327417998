/*
 * Runs a first-to-five-points match on fixed 60 Hz ticks from GameTimer rather than on frames.
 * ProcessTick steps a four-state machine. Countdown shows a pre-count, then numbers or READY, then
 * a start banner. Playing watches both players for Hitstun and settles the round after a short
 * double-KO window. RoundOver holds the result, then either records the winner or runs a
 * screen-wipe coroutine that resets the players and restarts the countdown. MatchOver waits, stops
 * the menu music and loads character select, and PlayerInputHandler input is locked during the
 * countdown and after a KO.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UI.SceneManagement;

public class RoundManager : MonoBehaviour
{
    private enum MatchState
    {
        Countdown,
        Playing,
        RoundOver,
        MatchOver
    }

    /// <summary>
    /// A second RoundManager destroys its own GameObject in Awake, so Instance keeps the first one.
    /// </summary>
    public static RoundManager Instance { get; private set; }

    /// <summary>True when P1 has 4 points (one more or P2 wins).</summary>
    public bool PlayerOneOnMatchPoint { get; private set; }
    /// <summary>True when P2 has 4 points (one more or P1 wins).</summary>
    public bool PlayerTwoOnMatchPoint { get; private set; }

    /// <summary>
    /// Converts ticks into displayed seconds and caps the between-round countdown at one second.
    /// </summary>
    private const int TICKS_PER_SECOND = 60;
    private MatchState currentState = MatchState.Countdown;

    [Header("Players")]
    public PlayerStateMachine[] players;
    private PlayerInputHandler[] inputs;

    [Header("Player Positions")]
    [SerializeField] private Transform player1SpawnPoint;
    [SerializeField] private Transform player2SpawnPoint;

    [Header("UI")]
    public TMP_Text winText;
    public TMP_Text matchIndicator;

    int playerOnePoints = 0;
    int playerTwoPoints = 0;
    const int POINTS_TO_WIN = 5;

    [Header("Screen Transitions")]
    [SerializeField] ChangeCountdowntext changeCountdowntext;
    [SerializeField] Animator p1Transition;
    [SerializeField] Animator p2Transition;
    Animator roundTransitionToUse;
    private bool isFirstRound = true;
    [Header("Tick Timing")]
    [SerializeField] private int firstRoundPreCountdownTicks = 50;
    [SerializeField] private int firstRoundCountdownTicks = 120;
    [SerializeField] private int betweenRoundCountdownTicks = 60;
    [SerializeField] private int startBannerTicks = 60;
    [SerializeField] private int doubleKoBufferTicks = 12;
    [SerializeField] private int roundOverDelayTicks = 45;
    [SerializeField] private int matchPointRoundOverDelayTicks = 16;
    [SerializeField] private int matchOverDelayTicks = 10;

    [Header("Round Wipe Timing")]
    [SerializeField] private float wipeStartDurationSeconds = 0.4f;
    [SerializeField] private float wipeEndDurationSeconds = 0.3f;

    /// <summary>
    /// Shared countdown for whichever state is current, reloaded by StartCountdown,
    /// ResolveRoundResult and HandleRoundOver.
    /// </summary>
    private int stateTicksRemaining = 0;
    LoadCharacterSelect characterSelect;
    /// <summary>
    /// These four fields hold the double-KO window: a KO opens it, further hits are collected, and
    /// the round is resolved when the window ends.
    /// </summary>
    private bool roundResultPending = false;
    private int pendingRoundResultTicks = 0;
    private bool pendingP1Ko = false;
    private bool pendingP2Ko = false;
    bool subscribedToGameTimer;
    GetPlayerCharacters getPlayerCharacters;

    public WinnerSO WinnerSo;

    [SerializeField] anouncerLinePlayer matchpointAnouncer;
    [SerializeField] anouncerLinePlayer fightAnouncer;
    bool playedMatchVoiceLine = false;
    bool fightAnouncmentPlayed = false;
    /// <summary>
    /// Stops HandleMatchOver from loading the scene again, because the state stays MatchOver after
    /// the load starts.
    /// </summary>
    bool _matchLoadStarted = false;

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
        }

        // Inspector values are pulled into fixed ranges. With the defaults, startBannerTicks 60
        // becomes 36, doubleKoBufferTicks 12 becomes 8 and roundOverDelayTicks 45 becomes 24,
        // while the others stay as set.
        firstRoundPreCountdownTicks = Mathf.Clamp(firstRoundPreCountdownTicks, 24, 90);
        firstRoundCountdownTicks = Mathf.Clamp(firstRoundCountdownTicks, 45, 120);
        betweenRoundCountdownTicks = Mathf.Clamp(betweenRoundCountdownTicks, 20, TICKS_PER_SECOND);
        startBannerTicks = Mathf.Clamp(startBannerTicks, 18, 36);
        doubleKoBufferTicks = Mathf.Clamp(doubleKoBufferTicks, 0, 8);
        roundOverDelayTicks = Mathf.Clamp(roundOverDelayTicks, 8, 24);
        matchPointRoundOverDelayTicks = Mathf.Clamp(matchPointRoundOverDelayTicks, 10, 24);
        matchOverDelayTicks = Mathf.Clamp(matchOverDelayTicks, 6, 16);
        wipeStartDurationSeconds = Mathf.Clamp(wipeStartDurationSeconds, 0.18f, 0.55f);
        wipeEndDurationSeconds = Mathf.Clamp(wipeEndDurationSeconds, 0.16f, 0.45f);
    }

    private void OnEnable()
    {
        // GameTimer may not exist yet, in which case Update keeps retrying.
        TrySubscribeToTimer();
    }

    private void OnDisable()
    {
        UnsubscribeFromTimer();
    }

    private void Start()
    {
        getPlayerCharacters = GetComponent<GetPlayerCharacters>();
        characterSelect = GetComponent<LoadCharacterSelect>();
        roundTransitionToUse = p1Transition;
        // Find players on the first frame
        GameObject[] foundPlayers = GameObject.FindGameObjectsWithTag("Player");
        // Both arrays always have two slots, filled in the order the tag search returns. An empty
        // slot is skipped by SetPlayersInput.
        players = new PlayerStateMachine[2];
        inputs = new PlayerInputHandler[2];

        for (int i = 0; i < foundPlayers.Length; i++)
        {
            players[i] = foundPlayers[i].GetComponent<PlayerStateMachine>();
            inputs[i] = foundPlayers[i].GetComponent<PlayerInputHandler>();
        }

        winText.text = "";
        TrySubscribeToTimer();

        SetMatchIndicator(string.Empty);
        StartCountdown();
    }

    // The timer handles the 60Hz Logic.
    private void Update()
    {
        // Keep the timer subscription resilient if GameTimer
        // is instantiated after this object in the scene.
        if (!subscribedToGameTimer)
        {
            TrySubscribeToTimer();
        }
    }

    /// <summary>
    /// Called exactly 60 times a second by GameTimer.
    /// </summary>
    private void ProcessTick(int currentTick)
    {
        if (players.Length < 2) return;

        switch (currentState)
        {
            case MatchState.Countdown:
                HandleCountdown();
                break;

            case MatchState.Playing:
                CheckForRoundEnd();
                break;

            case MatchState.RoundOver:
                HandleRoundOver();
                break;

            case MatchState.MatchOver:
                HandleMatchOver();
                break;
        }
    }

    void StartCountdown()
    {
        currentState = MatchState.Countdown;

        // Play the match point line once, when a player first reaches match point.
        if(!playedMatchVoiceLine)
        {
            if(PlayerOneOnMatchPoint || PlayerTwoOnMatchPoint)
            {
                playedMatchVoiceLine = true;
                matchpointAnouncer.playLine();
            }
        }

        roundResultPending = false;
        pendingRoundResultTicks = 0;
        pendingP1Ko = false;
        pendingP2Ko = false;

        // With clamped defaults, the first round runs 50 + 120 + 36 = 206 ticks, and later rounds
        // run 0 + 60 + 36 = 96.
        int preCountTicks = isFirstRound ? firstRoundPreCountdownTicks : 0;
        int countTicks = isFirstRound ? firstRoundCountdownTicks : betweenRoundCountdownTicks;
        // Include the final GO hold so this value never underflows to negative
        // before the next state begins.
        stateTicksRemaining = preCountTicks + countTicks + startBannerTicks;

        // The argument means disabled, so input stays locked until the start banner appears.
        SetPlayersInput(true);
    }

    /// <summary>
    /// Decrements first, then shows text by what is left. In the first round, 205–157 ticks left is
    /// blank, 156–37 shows the seconds figure, 36–1 shows "GO!", and 0 switches to Playing.
    /// </summary>
    void HandleCountdown()
    {
        int countTicks = isFirstRound ? firstRoundCountdownTicks : betweenRoundCountdownTicks;
        int freezeThreshold = startBannerTicks + countTicks;
        stateTicksRemaining--;

        // First round opens with a longer pre-countdown window before 3-2-1.
        // While ticks remaining > (banner + count), the countdown has not started yet,
        // so just blank out any banner text.
        if (stateTicksRemaining > freezeThreshold)
        {
            SetMatchIndicator(string.Empty);
            return;
        }

        // The GO!/next start banner now arrives one step earlier so the final
        // number does not sit on screen for its full timer window.
        if (stateTicksRemaining > startBannerTicks)
        {
            if (isFirstRound)
            {
                // With a 120-tick count and a 36-tick banner, 156 left gives ceil(120/60) = 2 and
                // 96 left gives ceil(60/60) = 1, so only "2" and "1" are shown.
                int secondsLeft = Mathf.CeilToInt(Mathf.Max(0, stateTicksRemaining - startBannerTicks) / (float)TICKS_PER_SECOND);
                SetMatchIndicator(secondsLeft.ToString());
            }
            else
            {
                SetMatchIndicator("READY");
            }
            return;
        }

        if (stateTicksRemaining > 0)
        {
            SetMatchIndicator(isFirstRound ? "GO!" : "START!");
            if (isFirstRound && !fightAnouncmentPlayed)
            {
                fightAnouncmentPlayed = true;
                fightAnouncer.playLine();
            }
            // Input is unlocked during the banner itself, so players can act before the state
            // becomes Playing.
            SetPlayersInput(false);
            return;
        }

        SetMatchIndicator(string.Empty);
        SetPlayersInput(false);
        isFirstRound = false;
        currentState = MatchState.Playing;
    }

    /// <summary>
    /// Any hit that puts a player into Hitstun is taken as a KO for that player. The first such
    /// tick locks input and opens the window.
    /// </summary>
    void CheckForRoundEnd()
    {
        // Hitstun is entered when a hit lands (including every split-hit packet).
        bool p1Hit = (players[0].CurrentState == PlayerState.Hitstun);
        bool p2Hit = (players[1].CurrentState == PlayerState.Hitstun);

        if (!roundResultPending)
        {
            if (!p1Hit && !p2Hit)
            {
                return;
            }

            // First KO frame gives a short window for the second player's fraction
            // hits (and defender counter) to register before locking the round.
            roundResultPending = true;
            // With a buffer of 8, the detecting tick lowers it to 7 and the result resolves 8
            // ticks later. With 0, it resolves on the detecting tick.
            pendingRoundResultTicks = Mathf.Max(0, doubleKoBufferTicks);
            pendingP1Ko = p1Hit;
            pendingP2Ko = p2Hit;
            SetPlayersInput(true);
        }
        else
        {
            // Ensure late split hits after the first KO frame still count for DKO.
            pendingP1Ko |= p1Hit;
            pendingP2Ko |= p2Hit;
        }

        // Once both sides have a KO, the round resolves at once without waiting out the buffer.
        if (pendingP1Ko && pendingP2Ko)
        {
            ResolveRoundResult(p1Ko: true, p2Ko: true);
            return;
        }

        if (pendingRoundResultTicks <= 0)
        {
            ResolveRoundResult(pendingP1Ko, pendingP2Ko);
        }
        else
        {
            pendingRoundResultTicks--;
        }
    }

    void ResolveRoundResult(bool p1Ko, bool p2Ko)
    {
        roundResultPending = false;
        currentState = MatchState.RoundOver;

        // A double KO raises each score only while it is below 4, so it can bring a player to
        // match point but never wins the match. The previous wipe animator is kept.
        if (p1Ko && p2Ko)
        {
            SetMatchIndicator("DOUBLE KO!");

            if(playerOnePoints < 4)
            {
                playerOnePoints += 1;
            }
            if(playerTwoPoints < 4)
            {
                playerTwoPoints += 1;
            }
        }
        else if (p1Ko)
        {
            playerTwoPoints += 1;
            SetMatchIndicator("PLAYER 2\nWINS ROUND");
            roundTransitionToUse = p2Transition;
        }
        else if (p2Ko)
        {
            playerOnePoints += 1;
            SetMatchIndicator("PLAYER 1\nWINS ROUND");
            roundTransitionToUse = p1Transition;
        }

        // Give the winning frame a moment on screen
        bool isMatchPointRound = (playerOnePoints >= POINTS_TO_WIN || playerTwoPoints >= POINTS_TO_WIN);
        int roundOverDelay = isMatchPointRound ? matchPointRoundOverDelayTicks : roundOverDelayTicks;
        // Holds at least one tick, so HandleRoundOver always shows the result before acting.
        stateTicksRemaining = Mathf.Max(1, roundOverDelay);
    }

    void HandleRoundOver()
    {
        stateTicksRemaining--;
        print(gameObject.name);
        if (stateTicksRemaining <= 0)
        {


            // Player 1 is checked first. Its character ID and slot number go into WinnerSo before
            // the MatchOver delay starts.
            if (playerOnePoints >= POINTS_TO_WIN || playerTwoPoints >= POINTS_TO_WIN)
            {
                if (playerOnePoints >= POINTS_TO_WIN)
                {
                    WinnerSo.SetWinner(getPlayerCharacters.GetPlayer1Character(), 1);
                }
                else
                {
                    WinnerSo.SetWinner(getPlayerCharacters.GetPlayer2Character(), 2);
                }

                currentState = MatchState.MatchOver;
                stateTicksRemaining = Mathf.Max(1, matchOverDelayTicks);
                SetMatchIndicator(string.Empty);
            }
            else if (stateTicksRemaining == 0)
            {
                StartCoroutine(WaitForSceenWipeStart());
            }


        }
    }

    // Waits for wipe transition to be halfway finished
    IEnumerator WaitForSceenWipeStart()
    {
        bool hasAnimator = roundTransitionToUse != null
            && roundTransitionToUse.isActiveAndEnabled
            && roundTransitionToUse.runtimeAnimatorController != null;

        if (hasAnimator)
        {
            roundTransitionToUse.ResetTrigger("End");
            roundTransitionToUse.SetTrigger("Start");
            yield return null; // Let Animator apply the trigger transition.

            float startDuration = GetAnimatorClipLength(roundTransitionToUse, wipeStartDurationSeconds);
            if (startDuration > 0f)
            {
                yield return new WaitForSeconds(startDuration);
            }
        }

        ResetPlayersForNewRound();

        if (hasAnimator)
        {
            roundTransitionToUse.ResetTrigger("Start");
            roundTransitionToUse.SetTrigger("End");
            yield return null; // Let Animator apply the trigger transition.

            float endDuration = GetAnimatorClipLength(roundTransitionToUse, wipeEndDurationSeconds);
            if (endDuration > 0f)
            {
                yield return new WaitForSeconds(endDuration);
            }
        }

        StartCountdown();
    }

    /// <summary>
    /// Returns the length of the first clip playing on layer 0, or the fallback when there is none.
    /// Either way the result is never below 0.
    /// </summary>
    float GetAnimatorClipLength(Animator animator, float fallbackSeconds)
    {
        if (animator == null)
        {
            return Mathf.Max(0f, fallbackSeconds);
        }

        AnimatorClipInfo[] currentClips = animator.GetCurrentAnimatorClipInfo(0);
        if (currentClips != null && currentClips.Length > 0 && currentClips[0].clip != null)
        {
            return Mathf.Max(0f, currentClips[0].clip.length);
        }

        return Mathf.Max(0f, fallbackSeconds);
    }

    void HandleMatchOver()
    {
        if (_matchLoadStarted) return;
        stateTicksRemaining--;
        if (stateTicksRemaining <= 0)
        {
            // Stop the music
            if (PersistentMenuMusic.Instance != null)
            {
                PersistentMenuMusic.Instance.AudioSource.Stop();
            }

            _matchLoadStarted = true;
            characterSelect.Load();
        }
    }

    /// <summary>
    /// The flag prevents a second subscription, which would run ProcessTick twice per tick.
    /// </summary>
    void TrySubscribeToTimer()
    {
        if (subscribedToGameTimer || GameTimer.Instance == null)
        {
            return;
        }

        GameTimer.Instance.OnTick += ProcessTick;
        subscribedToGameTimer = true;
    }

    void UnsubscribeFromTimer()
    {
        if (!subscribedToGameTimer || GameTimer.Instance == null)
        {
            return;
        }

        GameTimer.Instance.OnTick -= ProcessTick;
        subscribedToGameTimer = false;
    }

    /// <summary>
    /// true blocks input and false allows it. Null entries are skipped.
    /// </summary>
    void SetPlayersInput(bool disabled)
    {
        foreach (var p in inputs)
        {
            if (p != null) p.InputDisabled = disabled;
        }
    }

    /// <summary>
    /// The indicator object is reactivated if it was hidden, and the same text is sent to
    /// changeCountdowntext.
    /// </summary>
    void SetMatchIndicator(string value)
    {
        if (matchIndicator != null)
        {
            if (!matchIndicator.gameObject.activeSelf)
            {
                matchIndicator.gameObject.SetActive(true);
            }

            matchIndicator.text = value;
        }

        if (changeCountdowntext != null)
        {
            changeCountdowntext.setCountDownText(value);
        }
    }

    void ResetPlayersForNewRound()
    {
        players[0].transform.position = player1SpawnPoint.position;
        players[1].transform.position = player2SpawnPoint.position;
        // The flags are set here, before StartCountdown reads them for the match-point voice line.
        // A player counts as on match point only at exactly 4 points.
        PlayerOneOnMatchPoint = (playerOnePoints == POINTS_TO_WIN - 1);
        PlayerTwoOnMatchPoint = (playerTwoPoints == POINTS_TO_WIN - 1);
        players[0].ForceResetRound();
        players[1].ForceResetRound();
    }

    public int GetPlayerOnePoints()
    {
        return playerOnePoints;
    }

    public int GetPlayerTwoPoints()
    {
        return playerTwoPoints;
    }
}
