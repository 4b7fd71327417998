/*
 * Runs the stage select screen for up to two players, whose StageSelector components forward move,
 * confirm, cancel and song input here. Hover moves wrap around the active stages and update the
 * selected button, the name bar, three preview images and a briefly highlighted direction arrow.
 * Confirming or going back sets hasSelected, so only the first of the two takes effect. Each then
 * waits for its sound clip to finish before loading the next scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.InputSystem.UI;
using UnityEngine.InputSystem;
using UnityEngine.EventSystems;
using UI.SceneManagement;
using TMPro;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;  // Required for SceneManager.LoadScene

public class StageSelectController : MonoBehaviour
{
    [SerializeField] private StageSelector p1Selector;
    [SerializeField] private StageSelector p2Selector;

    [SerializeField] private LoadBattle loadBattle;
    [SerializeField] private LoadCharacterSelect loadCharSelect;
    [SerializeField] private LoadScene charSelectTransition;
    [SerializeField] private SceneTrackerSO trackerSO;  // Drag this in Inspector

    [SerializeField] private GameObject backButton;
    [SerializeField] private Sprite backButtonNormal;
    [SerializeField] private Sprite backButtonHighlight;
    [SerializeField] private AudioSource backSFX;

    [Header("Stage Scenes")]
    [Tooltip("Scene name loaded for every stage — asset swapping handles visual differences")]
    [SerializeField] private string[] stageSceneNames = new string[] { "PrinolorTestBattleScene", "PrinolorTestBattleScene" };

    // How many stage scene names we actually have (safety cap)
    private int ActiveStageCount => Mathf.Min(stageSceneNames?.Length ?? 0, stageButtons?.Length ?? 0);

    [Header("Stage Display")]
    [Tooltip("Human-readable stage names matching stageSceneNames order")]
    [SerializeField] private string[] stageDisplayNames = new string[] { "Shape Slasher", "CMII Cityscape", "Lab Smasckdown" };

    /// <summary>
    /// Each button needs a TMP_Text somewhere under it and an Image on its second child, which
    /// Start fills in.
    /// </summary>
    [SerializeField] private Button[] stageButtons;
    // Active stage count is capped by whichever array is shorter.

    [SerializeField] private GameObject[] arrows;
    [SerializeField] private GameObject centerOutline;
    /// <summary>
    /// The index hovered before the latest move; UpdateVisuals compares it with hoverIndex to pick
    /// which arrow to light.
    /// </summary>
    private int previousSelected = 0;
    private Material arrowHighlight;
    private Material arrowNeutral;
    private float timer = 0;

    [SerializeField] private AudioSource buttonSFXHover;
    [SerializeField] private AudioSource buttonSFXPress;
    [SerializeField] private anouncerLinePlayer anouncer;
    [SerializeField] private AudioClip shapeSlasherLine, labLine, breadwinnerLine, RythymHeightsLine, atlantaLine;

    [SerializeField] songSelector musicSelector;

    [SerializeField] private TMP_Text stageNameBarText;
    [SerializeField] private Image centerPreviewImage;
    [SerializeField] private Image leftPreviewImage;
    [SerializeField] private Image rightPreviewImage;
    [SerializeField] private Sprite[] stagePreviews;

    [Header("Navigation Tuning")]
    [SerializeField] private float moveRepeatSeconds = 0.18f;
    [SerializeField] private float horizontalMoveThreshold = 0.55f;
    /// <summary>
    /// Unscaled time before which further moves are ignored, so a held stick steps once per
    /// moveRepeatSeconds instead of on every performed event.
    /// </summary>
    private float nextMoveAllowedAt = 0f;

    // index of stage currently hovered
    private int hoverIndex = 0;
    /// <summary>
    /// Set by the first SelectStage or GoBack and never cleared here; it also stops Update from
    /// resetting the arrows.
    /// </summary>
    private bool hasSelected = false;

    private static readonly Color SelectedColor = new Color(242f / 255f, 230f / 255f, 116f / 255f, 1f);


    void Awake()
    {
        // DISABLE EVENT SYSTEM BEFORE ANYTHING ELSE
        var existingIEM = FindFirstObjectByType<InputSystemUIInputModule>();

        // With the module off, the EventSystem no longer turns player input into UI navigation, so
        // the selected button changes only through UpdateVisuals.
        if (existingIEM != null)
        {
            existingIEM.enabled = false;
        }
    }
    void Start()
    {
        // Only show as many buttons as we have stage definitions.
        arrowHighlight = Instantiate(arrows[1].GetComponent<Image>().material);
        // Both materials are copies of arrow 1's material, so recolouring them leaves the shared
        // material untouched; arrows must hold at least two Images.
        arrowHighlight.color = Color.white;

        arrowNeutral = Instantiate(arrows[1].GetComponent<Image>().material);
        arrowNeutral.color = Color.black;

        // Example: two scene names and five buttons give count 2, so buttons 2 to 4 are hidden and
        // UpdateHover's wrap never reaches them.
        int count = ActiveStageCount;
        for (int i = 0; i < stageButtons.Length; i++)
        {
            if (i < count)
            {
                TMP_Text label = stageButtons[i].GetComponentInChildren<TMP_Text>();
                if (label != null && stageDisplayNames != null && i < stageDisplayNames.Length)
                    label.text = stageDisplayNames[i];

                Image previewImg = stageButtons[i].transform.GetChild(1).GetComponent<Image>();
                if (previewImg != null && stagePreviews != null && i < stagePreviews.Length)
                {
                    previewImg.sprite = stagePreviews[i];
                }

                // Set the selected-state color
                var cb = stageButtons[i].colors;
                cb.selectedColor = SelectedColor;
                stageButtons[i].colors = cb;
            }
            else
            {
                // Hide buttons beyond our stage capacity
                stageButtons[i].gameObject.SetActive(false);
            }
        }

        RefreshPlayerInputs();

        // Start on stage 0
        UpdateVisuals();
    }

    public void RefreshPlayerInputs()
    {
        // Without the manager no selector is bound, so no player input reaches this screen.
        if (PlayerConfigurationManager.Instance == null) return;

        var configs = PlayerConfigurationManager.Instance.GetPlayerConfigs();

        // Player 1 is always bound; player 2 only when a second configuration exists.
        // StageSelector ignores an index with no matching PlayerInput.
        p1Selector.GetPlayerInput(0);

        if (configs.Count > 1)
        {
            p2Selector.GetPlayerInput(1);
        }
    }

    public void UpdateHover(Vector2 dir)
    {
        int activeCount = ActiveStageCount;
        if (activeCount == 0) return;

        int step = 0;
        // Only the horizontal axis counts, and only beyond the threshold, so a diagonal or weak
        // push moves nothing and does not start the repeat delay.
        if (dir.x > horizontalMoveThreshold)
            step = 1;          // D pressed → next stage
        else if (dir.x < -horizontalMoveThreshold)
            step = -1;          // A pressed → previous stage
        else
            return;

        if (Time.unscaledTime < nextMoveAllowedAt) return;
        // Unscaled time keeps the repeat rate independent of Time.timeScale; the 0.01 floor stops
        // a zero or negative setting from removing the delay.
        nextMoveAllowedAt = Time.unscaledTime + Mathf.Max(0.01f, moveRepeatSeconds);

        previousSelected = hoverIndex;

        // Example with three stages: from 0, a step back gives (0 - 1 + 3) % 3 = 2, and from 2, a
        // step forward gives 0.
        if (step > 0)
            hoverIndex = (hoverIndex + 1) % activeCount;   // Wrap forward
        else
            hoverIndex = (hoverIndex - 1 + activeCount) % activeCount; // Wrap backward

        // Equal only when one stage is active; then no sound plays and the visuals stay as they
        // are.
        if (hoverIndex != previousSelected)
        {
            PlayButtonClick();
            UpdateVisuals();
        }
    }

    public void CycleSong()
    {
        if (musicSelector != null)
            musicSelector.nextSong();
    }

    void UpdateVisuals()
    {
        if (ActiveStageCount == 0 || EventSystem.current == null) return;

        EventSystem.current.SetSelectedGameObject(stageButtons[hoverIndex].gameObject);
        if (stageNameBarText != null && stageDisplayNames != null && hoverIndex < stageDisplayNames.Length)
            stageNameBarText.text = stageDisplayNames[hoverIndex];

        // Neighbour previews wrap over the whole stagePreviews array, not ActiveStageCount.
        // Example: hoverIndex 0 with five previews shows preview 4 on the left and preview 1 on
        // the right.
        if (centerPreviewImage != null && stagePreviews != null && leftPreviewImage != null && rightPreviewImage != null && hoverIndex < stagePreviews.Length && stagePreviews[hoverIndex] != null)
        {
            centerPreviewImage.sprite = stagePreviews[hoverIndex];

            // Left: Wrap around if at first stage
            leftPreviewImage.sprite = hoverIndex == 0 ? stagePreviews[stagePreviews.Length - 1] : stagePreviews[hoverIndex - 1];

            // Right: Wrap around if at last stage
            rightPreviewImage.sprite = hoverIndex == stagePreviews.Length - 1 ? stagePreviews[0] : stagePreviews[hoverIndex + 1];
        }
        // A wrap from the last stage to 0 counts as moving right and from 0 to the last as moving
        // left, even though the index comparison says the opposite.
        if (!(previousSelected == 0 && hoverIndex == ActiveStageCount - 1) && ((previousSelected == ActiveStageCount - 1 && hoverIndex == 0) || previousSelected < hoverIndex))
        {
            // arrows[1] lights for a forward move and arrows[0] for a backward one. On Start's
            // call both indices are 0, so with more than one stage neither branch runs.
            arrows[0].GetComponent<Image>().material = arrowNeutral;
            arrows[1].GetComponent<Image>().material = arrowHighlight;
        }
        else if ((previousSelected == 0 && hoverIndex == ActiveStageCount - 1) || previousSelected > hoverIndex)
        {
            arrows[1].GetComponent<Image>().material = arrowNeutral;
            arrows[0].GetComponent<Image>().material = arrowHighlight;
        }
        // Arrow highlight lasts about 0.2 seconds before Update resets both arrows to neutral;
        // a confirmed stage keeps the highlight SelectStage gives it.
        timer = 0.2f;
    }

    private void Update()
    {
        // The timer counts down with scaled deltaTime, unlike the unscaled move delay, so a
        // timeScale of 0 keeps the arrow lit.
        if (timer < 0 && !hasSelected)
        {
            arrows[0].GetComponent<Image>().material = arrowNeutral;
            arrows[1].GetComponent<Image>().material = arrowNeutral;
        }
        else
        {
            timer -= 1 * Time.deltaTime;
        }
    }

    public void SelectStage()
    {
        // GoBack sets the same flag, so whichever runs first wins.
        if (hasSelected) return;
        hasSelected = true;

        PlayButtonPress();

        arrows[1].GetComponent<Image>().material = arrowHighlight;
        arrows[0].GetComponent<Image>().material = arrowHighlight;
        centerOutline.GetComponent<Image>().material = arrowHighlight;

        if (PlayerConfigurationManager.Instance != null)
        {
            // The index and the scene name are stored separately; when stageSceneNames is too
            // short for the index, only the index is recorded.
            PlayerConfigurationManager.Instance.SetSelectedStageIndex(hoverIndex);

            if (stageSceneNames != null && hoverIndex < stageSceneNames.Length)
            {
                PlayerConfigurationManager.Instance.SetSelectedStage(stageSceneNames[hoverIndex]);
            }
        }

        // Lines are chosen by index, independent of stageDisplayNames. An index past 4 only logs
        // and leaves the announcer's previous line in place.
        switch (hoverIndex)
        {
            case 0:
                anouncer.line = shapeSlasherLine; break;
            case 1:
                anouncer.line = atlantaLine; break;
            case 2:
                anouncer.line = labLine; break;
            case 3:
                anouncer.line = breadwinnerLine; break;
            case 4:
                anouncer.line = RythymHeightsLine; break;
            default:
                print("unknown stage index: " + hoverIndex); break;
        }
        anouncer.playLine();

        StartCoroutine(LoadCharacterSelect());
    }

    IEnumerator LoadCharacterSelect()
    {
        // Waiting for the press clip's length lets the confirm sound finish before the scene
        // changes; the clip must be assigned.
        yield return new WaitForSeconds(buttonSFXPress.clip.length);

        if (loadCharSelect != null)
        {
            // A scene-transition loader is preferred: first the dedicated charSelectTransition,
            // then one on loadCharSelect's own GameObject, and only then loadCharSelect.Load.
            LoadScene charSelectLoader = charSelectTransition != null
                ? charSelectTransition : loadCharSelect.GetComponent<LoadScene>();

            if (charSelectLoader != null)
            {
                charSelectLoader.LoadNextScene("PrinolorTestSelectScene");
            }
            else
            {
                loadCharSelect.Load();
            }
        }

        else
        {
            // Runs only when no loadCharSelect is assigned; the tracker is advanced before the
            // load, the same order LoadMainMenu uses.
            trackerSO?.NextScene(); // Advance tracker first
            SceneManager.LoadScene("PrinolorTestSelectScene");  // Still hardcoded here
        }

    }

    /// <summary>
    /// Ignored once a stage is confirmed or back was pressed, so the screen cannot both go back and
    /// load character select, nor go back twice.
    /// </summary>
    public void GoBack()
    {
        if (hasSelected) return;
        hasSelected = true;

        backButton.GetComponent<Image>().sprite = backButtonHighlight;
        backSFX.Play();

        StartCoroutine(LoadMainMenu());
    }

    IEnumerator LoadMainMenu()
    {
        // Waits for the back sound to finish; backSFX with its clip, and trackerSO, must be
        // assigned for this path.
        yield return new WaitForSeconds(backSFX.clip.length);

        trackerSO.PreviousScene(); // Go back in history
        SceneManager.LoadScene("PrinolorTestMenuScene"); // Still hardcoded
    }

    private void PlayButtonClick() { buttonSFXHover.Play(); }
    private void PlayButtonPress() { buttonSFXPress.Play(); }
}
