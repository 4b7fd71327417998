using System.Collections;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public class OptionsMenuController : MonoBehaviour
{
    // Nav state machine
    // Tabs ⇄ SoundOptions ⇄ SoundSlider
    private enum NavState { Tabs, SoundOptions, SoundSlider }

    [Header("Input (auto-discovered — only assign if auto-discovery fails)")]
    [SerializeField] private InputActionAsset actionsAsset;

    [Header("Tabs")]
    [Tooltip("One root panel per tab (Sound, Controls, How to Play, Advanced).")]
    [SerializeField] private GameObject[] tabPanels;
    [Tooltip("Optional: Image per tab button whose colour changes to show which tab is active.")]
    [SerializeField] private Image[] tabIndicators;
    [SerializeField] private Color tabSelectedColor   = Color.white;
    [SerializeField] private Color tabUnselectedColor = new Color(1f, 1f, 1f, 0.35f);

    [Header("Sound Settings (Tab 0)")]
    [Tooltip("Sliders in this exact order: Master, SFX, Music, Voice.")]
    [SerializeField] private Slider[] soundSliders;
    [Tooltip("Optional: one background Image per slider row that is tinted when focused.")]
    [SerializeField] private Image[] soundOptionHighlights;
    [SerializeField] private Color optionFocusedColor = new Color(1f, 0.85f, 0.2f, 0.7f);
    [SerializeField] private Color optionDefaultColor = new Color(1f, 1f, 1f, 0f);

    [Header("Slider Settings")]
    [SerializeField] private float sliderStep  = 0.05f;
    [SerializeField] private float holdDelay   = 0.4f;
    [SerializeField] private float holdInterval = 0.1f;

    // Runtime state
    private NavState _navState = NavState.Tabs;
    private int _tabIndex;
    private int _soundOptionIdx;

    private bool _canInput;
    private float _lastXDir;
    private float _holdTimer;
    private bool _holdFiring;

    private const int SOUND_COUNT = 4;

    private InputAction _moveAction;
    private InputAction _confirmAction;
    private InputAction _cancelAction;

    // Auto-discovers the InputActionAsset from MainMenuNavigator when it isn't
    // already assigned in the Inspector, then caches the CharSelect actions.
    private void Awake()
    {
        // Searches inactive objects too, so the navigator is still found when its object is
        // disabled.
        if (actionsAsset == null)
        {
            var navigator = FindFirstObjectByType<MainMenuNavigator>(FindObjectsInactive.Include);
            if (navigator != null)
                actionsAsset = navigator.ActionsAsset;
        }

        if (actionsAsset == null)
        {
            Debug.LogError("[OptionsMenuController] Cannot find InputActionAsset. " +
                           "Assign it in the Inspector or ensure a MainMenuNavigator exists in the scene.", this);
            return;
        }

        var map = actionsAsset.FindActionMap("CharSelect", false);
        if (map == null)
        {
            Debug.LogError("[OptionsMenuController] 'CharSelect' action map not found in the asset.", this);
            return;
        }

        _moveAction    = map.FindAction("Move",    false);
        _confirmAction = map.FindAction("Confirm", false);
        _cancelAction  = map.FindAction("Cancel",  false);
    }

    // OnEnable resets navigation state so the menu always opens at the Tabs level.
    private void OnEnable()
    {
        // Blocks the main menu's own navigation while this overlay is open; OnDisable releases it,
        // so every way of closing must go through disabling this object.
        MainMenuNavigator.IsBlockedByOverlay = true;
        _canInput    = false;
        _lastXDir    = 0f;
        _holdTimer   = 0f;
        _holdFiring  = false;
        _navState    = NavState.Tabs;

        SyncSlidersFromManager();
        // _tabIndex is not reset, so the menu reopens on the last tab that was shown.
        SetActiveTab(_tabIndex);
        RefreshAllHighlights();
        StartCoroutine(AllowInputNextFrame());
    }

    // Release the overlay flag when this object disables (e.g. parent panel turns off).
    private void OnDisable()
    {
        MainMenuNavigator.IsBlockedByOverlay = false;
        ClearAllHighlights();
    }

    private IEnumerator AllowInputNextFrame()
    {
        // Waiting one frame keeps the press that opened the menu from also being read as Confirm
        // or Cancel inside it.
        yield return null;
        _canInput = true;
    }

    private void Update()
    {
        // With no Move action, Confirm and Cancel are ignored as well, because the whole update is
        // skipped.
        if (!_canInput || _moveAction == null)
            return;

        // Confirm and Cancel are handled before movement, so a state change made this frame
        // already decides how this frame's move is routed.
        if (_confirmAction != null && _confirmAction.WasPressedThisFrame())
            HandleConfirm();

        if (_cancelAction != null && _cancelAction.WasPressedThisFrame())
            HandleCancel();

        Vector2 stickVal = _moveAction.ReadValue<Vector2>();
        // Snaps the stick's X axis to -1, 0 or 1 with a 0.5 dead zone, so small drift never counts
        // as a move.
        float snappedX = 0f;
        if      (stickVal.x >  0.5f) snappedX =  1f;
        else if (stickVal.x < -0.5f) snappedX = -1f;

        if (snappedX != 0f)
        {
            // Compares against the last snapped direction, so releasing and re-pushing, or
            // flipping left to right, fires a move at once instead of waiting out the hold delay.
            bool directionChanged = !Mathf.Approximately(snappedX, _lastXDir);
            _lastXDir = snappedX;

            if (directionChanged)
            {
                _holdTimer  = 0f;
                _holdFiring = false;
                ExecuteMove(snappedX);
            }
            else
            {
                // Unscaled time keeps hold-repeat working even when the game's time scale is zero.
                _holdTimer += Time.unscaledDeltaTime;
                // The first repeat waits holdDelay and later repeats wait holdInterval; with the
                // defaults a held stick moves at 0.4 s, then 0.5, 0.6 and so on.
                float threshold = _holdFiring ? holdInterval : holdDelay;
                if (_holdTimer >= threshold)
                {
                    _holdTimer  = 0f;
                    _holdFiring = true;
                    ExecuteMove(snappedX);
                }
            }
        }
        else
        {
            // Stick back in the dead zone: clears hold state so the next push counts as a fresh
            // press.
            _lastXDir   = 0f;
            _holdTimer  = 0f;
            _holdFiring = false;
        }
    }

    // Dispatcher

    // Routes a horizontal move to the right handler based on current nav state.
    // Tab index and sound option are clamped/wrapped; slider adjust delegates to AdjustCurrentSlider.
    private void ExecuteMove(float xDir)
    {
        int dir = xDir > 0 ? 1 : -1;

        switch (_navState)
        {
            case NavState.Tabs:        NavigateTabs(dir);            break;
            case NavState.SoundOptions: NavigateSoundOptions(dir);  break;
            case NavState.SoundSlider: AdjustCurrentSlider(dir);   break;
        }
    }

    // Confirm enters deeper into the Sound tab or exits slider adjustment.
    // Confirm on a non-Sound tab is a no-op (those tabs use Cancel to close).
    private void HandleConfirm()
    {
        switch (_navState)
        {
            case NavState.Tabs:
                if (_tabIndex == 0) EnterSoundOptions();
                break;
            case NavState.SoundOptions:
                EnterSoundSlider();
                break;
            case NavState.SoundSlider:
                ExitSoundSlider();
                break;
        }
    }

    // Cancel backs out one level: slider → sound options index, options list → tabs, tabs → close menu.
    private void HandleCancel()
    {
        switch (_navState)
        {
            case NavState.SoundOptions: ReturnToTabs();     break;
            case NavState.SoundSlider:  ExitSoundSlider();  break;
            // Disabling this object closes the menu and fires OnDisable, which lifts the overlay
            // block.
            case NavState.Tabs:         gameObject.SetActive(false); break;
        }
    }

    // Tabs

    // Shifts the active tab index by delta and shows only that tab's panel.
    private void NavigateTabs(int delta)
    {
        if (tabPanels == null || tabPanels.Length == 0) return;
        // Tabs clamp at both ends rather than wrapping, unlike the sound option rows.
        _tabIndex = Mathf.Clamp(_tabIndex + delta, 0, tabPanels.Length - 1);
        SetActiveTab(_tabIndex);
    }

    // Sound Options

    // Shifts the focused Sound option by delta, wrapping around the four option rows.
    private void NavigateSoundOptions(int delta)
    {
        // Adding SOUND_COUNT before the modulo keeps the result non-negative; moving left from 0
        // gives (0 - 1 + 4) % 4 = 3.
        _soundOptionIdx = (_soundOptionIdx + delta + SOUND_COUNT) % SOUND_COUNT;
        RefreshAllHighlights();
    }

    // Nudges the focused slider's value by delta steps and immediately applies it to the manager.
    // Clamps to the slider's min/max so it never over-extends the stored type.
    private void AdjustCurrentSlider(int delta)
    {
        // A missing slider for the focused row makes the move do nothing and leaves the manager
        // untouched.
        if (soundSliders == null || _soundOptionIdx >= soundSliders.Length) return;

        Slider s = soundSliders[_soundOptionIdx];
        if (s == null) return;

        // Each step adds sliderStep in the slider's own units, so with a 0 to 100 slider a 0.05
        // step is barely a move; the step only reads as 5% on a 0 to 1 slider.
        s.value = Mathf.Clamp(s.value + delta * sliderStep, s.minValue, s.maxValue);

        // Converts back to 0 to 1 for the manager; e.g. value 40 on a 0 to 100 slider gives 0.4.
        // If min equals max, the raw value is passed on as is.
        float normalized = s.maxValue > s.minValue
            ? Mathf.InverseLerp(s.minValue, s.maxValue, s.value)
            : s.value;
        ApplyToManager(_soundOptionIdx, normalized);
    }

    // State transitions

    // Enters SoundOptions state and focuses the first slider (index 0).
    private void EnterSoundOptions()
    {
        _navState       = NavState.SoundOptions;
        _soundOptionIdx = 0;
        RefreshAllHighlights();
    }

    // Enters SoundSlider state for the currently focused option (row gets the full focus colour).
    private void EnterSoundSlider()
    {
        _navState = NavState.SoundSlider;
        RefreshAllHighlights();
    }

    // Exits slider adjustment and returns to SoundOptions state (row returns to the dimmed focus colour).
    private void ExitSoundSlider()
    {
        _navState = NavState.SoundOptions;
        RefreshAllHighlights();
    }

    // Returns from SoundOptions to Tabs, clearing all slider highlights.
    private void ReturnToTabs()
    {
        _navState = NavState.Tabs;
        ClearAllHighlights();
    }

    // Tab panel helpers

    // Activates the panel at the requested index and updates the tab indicator colours.
    // Only one tab panel is visible at a time; all other tabs' panels are hidden.
    private void SetActiveTab(int index)
    {
        // Assumes tabPanels is not null; indicators beyond the panel count are never coloured.
        for (int i = 0; i < tabPanels.Length; i++)
        {
            if (tabPanels[i] != null)
                tabPanels[i].SetActive(i == index);

            if (tabIndicators != null && i < tabIndicators.Length && tabIndicators[i] != null)
                tabIndicators[i].color = (i == index) ? tabSelectedColor : tabUnselectedColor;
        }
    }

    // Highlight helpers

    // Tints each option row to reflect nav state — full focus colour when in SoundSlider state,
    // dimmed focus colour when in SoundOptions state, default colour when back at Tabs.
    // The focused slider's handle and fill take the focus colour; all others stay white.
    private void RefreshAllHighlights()
    {
        if (soundSliders == null) return;

        bool inOptionsOrSlider = _navState == NavState.SoundOptions || _navState == NavState.SoundSlider;

        for (int i = 0; i < soundSliders.Length; i++)
        {
            bool focused     = inOptionsOrSlider && i == _soundOptionIdx;
            bool inEditMode  = _navState == NavState.SoundSlider && focused;

            if (soundOptionHighlights != null && i < soundOptionHighlights.Length && soundOptionHighlights[i] != null)
                soundOptionHighlights[i].color = inEditMode  ? optionFocusedColor :
                                                 focused      ? new Color(optionFocusedColor.r, optionFocusedColor.g,
                                                                          optionFocusedColor.b, optionFocusedColor.a * 0.55f) :
                                                                optionDefaultColor;

            Slider s = soundSliders[i];
            if (s == null) continue;

            if (s.handleRect != null)
            {
                var img = s.handleRect.GetComponent<Image>();
                if (img != null) img.color = focused
                    ? new Color(optionFocusedColor.r, optionFocusedColor.g, optionFocusedColor.b, 1f)
                    : Color.white;
            }
            if (s.fillRect != null)
            {
                var img = s.fillRect.GetComponent<Image>();
                if (img != null) img.color = focused
                    ? new Color(optionFocusedColor.r, optionFocusedColor.g, optionFocusedColor.b, 0.85f)
                    : Color.white;
            }
        }
    }

    // Resets every option row and slider handle/fill to their unhighlighted colours.
    private void ClearAllHighlights()
    {
        if (soundSliders == null) return;
        for (int i = 0; i < soundSliders.Length; i++)
        {
            if (soundOptionHighlights != null && i < soundOptionHighlights.Length && soundOptionHighlights[i] != null)
                soundOptionHighlights[i].color = optionDefaultColor;

            Slider s = soundSliders[i];
            if (s == null) continue;

            if (s.handleRect != null)
            {
                var img = s.handleRect.GetComponent<Image>();
                if (img != null) img.color = Color.white;
            }
            if (s.fillRect != null)
            {
                var img = s.fillRect.GetComponent<Image>();
                if (img != null) img.color = Color.white;
            }
        }
    }

    // Slider sync

    // Reads the current saved values from newSoundManager and positions each UI slider to match.
    // Runs on OnEnable so the sliders always reflect the actual stored settings when the menu opens.
    private void SyncSlidersFromManager()
    {
        if (soundSliders == null) return;
        if (newSoundManager.Instance == null)
        {
            Debug.LogWarning("[OptionsMenuController] newSoundManager.Instance is null — sliders keep their Inspector defaults.", this);
            return;
        }

        // Indices follow the Master, SFX, Music, Voice order that soundSliders must use;
        // ApplyToManager uses the same mapping.
        SetSlider(0, newSoundManager.Instance.masterVolume);
        SetSlider(1, newSoundManager.Instance.sfxVolume);
        SetSlider(2, newSoundManager.Instance.musicVolume);
        SetSlider(3, newSoundManager.Instance.voiceVolume);
    }

    // Maps a normalised 0–1 value onto the slider's own min/max range and writes it.
    private void SetSlider(int index, float normalizedValue)
    {
        // Assumes soundSliders is not null; SyncSlidersFromManager checks this before calling.
        if (index >= soundSliders.Length || soundSliders[index] == null) return;

        Slider s = soundSliders[index];
        // Turns a stored 0 to 1 volume into slider units; e.g. 0.25 on a 0 to 100 slider gives 25.
        // Values outside 0 to 1 are clamped first.
        s.value = Mathf.Lerp(s.minValue, s.maxValue, Mathf.Clamp01(normalizedValue));
    }

    // Manager bridge

    // Writes the normalised slider value to newSoundManager and immediately calls ApplyVolumes()
    // so changes are audible without waiting for the next scene load.
    private void ApplyToManager(int index, float normalizedValue)
    {
        if (newSoundManager.Instance == null) return;

        switch (index)
        {
            case 0: newSoundManager.Instance.setMasterVolume(normalizedValue); break;
            case 1: newSoundManager.Instance.setSfxVolume(normalizedValue);    break;
            case 2: newSoundManager.Instance.setMusicVolume(normalizedValue);  break;
            case 3: newSoundManager.Instance.setVoiceVolume(normalizedValue);  break;
        }

        // Applied after every single step, so a held stick re-applies volumes at each repeat.
        newSoundManager.Instance.ApplyVolumes();
    }

}
