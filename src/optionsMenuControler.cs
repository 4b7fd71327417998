/*
 * Drives an options panel. When enabled, it focuses the back button, recolours the selected state
 * of every child control and binds the four volume sliders to newSoundManager. Slider values are
 * loaded from the manager without firing events, and each change is passed to the matching setter,
 * which clamps, saves and applies it. Escape or the gamepad's east button closes the panel and
 * returns focus to the options button, and openControls swaps the options page for the controls
 * page.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.InputSystem;

public class optionsMenuControler : MonoBehaviour
{
    /// <summary>
    /// Looked up on every enable rather than serialized; closeOptions looks it up again if it is
    /// still missing.
    /// </summary>
    EventSystem eventSystem;
    [SerializeField] private GameObject back_button;
    [SerializeField] private GameObject options_button;
    [SerializeField] GameObject options_menu;
    [SerializeField] GameObject Controls_menu;
    /// <summary>
    /// Kept so OnDisable can remove exactly the listeners added in OnEnable. Each stays null if no
    /// child slider has the matching name.
    /// </summary>
    private Slider masterSlider;
    private Slider musicSlider;
    private Slider sfxSlider;
    private Slider voicesSlider;
    private void OnEnable() {
        eventSystem = FindAnyObjectByType<EventSystem>();
        // Selecting the back button gives keyboard and gamepad navigation a starting point as soon
        // as the panel opens.
        eventSystem.SetSelectedGameObject(back_button);
		Color teal = new (0.9490196f, 0.9019608f, 0.45490196f); // RGB (0->1)
        
        // ColorBlock is a struct, so it is copied, changed and written back for the new selected
        // colour to take effect.
        foreach (Selectable selectable in gameObject.GetComponentsInChildren<Selectable>())
        {
            ColorBlock cb = selectable.colors;
            cb.selectedColor = teal;
            selectable.colors = cb;
        }

        // Without a sound manager, the sliders keep their own values and get no listeners.
        if (newSoundManager.Instance != null)
        {
            newSoundManager sm = newSoundManager.Instance;
            foreach (Slider slider in gameObject.GetComponentsInChildren<Slider>())
            {
                // Sliders are matched by exact GameObject name; a slider with any other name is
                // left unbound.
                switch (slider.gameObject.name)
                {
                    case "MasterSlider":
                        masterSlider = slider;
                        // SetValueWithoutNotify shows the stored level without invoking
                        // onValueChanged, so opening the panel does not save or re-apply volumes.
                        slider.SetValueWithoutNotify(sm.masterVolume);
                        // Removing the handler before adding it means repeated enables never
                        // register it twice.
                        slider.onValueChanged.RemoveListener(OnMasterSliderChanged);
                        slider.onValueChanged.AddListener(OnMasterSliderChanged);
                        break;
                    case "MusicSlider":
                        musicSlider = slider;
                        slider.SetValueWithoutNotify(sm.musicVolume);
                        slider.onValueChanged.RemoveListener(OnMusicSliderChanged);
                        slider.onValueChanged.AddListener(OnMusicSliderChanged);
                        break;
                    case "SfxSlider":
                        sfxSlider = slider;
                        slider.SetValueWithoutNotify(sm.sfxVolume);
                        slider.onValueChanged.RemoveListener(OnSfxSliderChanged);
                        slider.onValueChanged.AddListener(OnSfxSliderChanged);
                        break;
                    case "VoicesSlider":
                        voicesSlider = slider;
                        slider.SetValueWithoutNotify(sm.voiceVolume);
                        slider.onValueChanged.RemoveListener(OnVoicesSliderChanged);
                        slider.onValueChanged.AddListener(OnVoicesSliderChanged);
                        break;
                }
            }
        }
    }

    private void OnDisable()
    {
        // Listeners are removed on disable, so a hidden panel no longer forwards slider changes.
        if (masterSlider != null) masterSlider.onValueChanged.RemoveListener(OnMasterSliderChanged);
        if (musicSlider != null) musicSlider.onValueChanged.RemoveListener(OnMusicSliderChanged);
        if (sfxSlider != null) sfxSlider.onValueChanged.RemoveListener(OnSfxSliderChanged);
        if (voicesSlider != null) voicesSlider.onValueChanged.RemoveListener(OnVoicesSliderChanged);
    }

    void Update()
    {
        // The null checks cover the case where no keyboard or gamepad is connected; either press
        // closes the panel on the frame it happens.
        if ((Keyboard.current != null && Keyboard.current.escapeKey.wasPressedThisFrame)
            || (Gamepad.current != null && Gamepad.current.buttonEast.wasPressedThisFrame))
        {
            closeOptions();
        }
    }

    public void closeOptions(){
        // Covers closeOptions being called before OnEnable has found an EventSystem.
        if (eventSystem == null) eventSystem = FindAnyObjectByType<EventSystem>();
        // Focus moves to options_button before the options page is hidden and the controls page is
        // turned off.
        eventSystem.SetSelectedGameObject(options_button);
        options_menu.SetActive(false);
        closeTab();
    }
    /// <summary>
    /// closeOptions ends by calling closeTab, which turns Controls_menu off, so the options page is
    /// closed first and the controls page opened after it.
    /// </summary>
    public void openControls(){
        closeOptions();
        Controls_menu.SetActive(true);
    }
    public void closeTab(){
        Controls_menu.SetActive(false);
    }

    /// <summary>
    /// Each handler drops the value if the manager is gone. Otherwise every slider movement saves
    /// PlayerPrefs and re-applies all volumes through the setter.
    /// </summary>
    private void OnMasterSliderChanged(float value)
    {
        if (newSoundManager.Instance == null) return;
        newSoundManager.Instance.setMasterVolume(value);
    }

    private void OnMusicSliderChanged(float value)
    {
        if (newSoundManager.Instance == null) return;
        newSoundManager.Instance.setMusicVolume(value);
    }

    private void OnSfxSliderChanged(float value)
    {
        if (newSoundManager.Instance == null) return;
        newSoundManager.Instance.setSfxVolume(value);
    }

    private void OnVoicesSliderChanged(float value)
    {
        if (newSoundManager.Instance == null) return;
        newSoundManager.Instance.setVoiceVolume(value);
    }
}
