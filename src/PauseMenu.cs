/*
 * Toggles a pause menu from an input action, showing the menu and its pages, freezing
 * Time.timeScale and focusing a first UI element; the action is listened to only while this
 * component is enabled.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.EventSystems;

public class PauseMenu : MonoBehaviour
{
    [SerializeField] GameObject menu;
    [SerializeField] GameObject firstSelected;
    [SerializeField] InputActionReference pauseAction;
    [SerializeField] menuController pages;

    bool isPaused;

    private void OnEnable()
    {
        pauseAction.action.Enable();
        pauseAction.action.performed += OnPausePerformed;
    }

    private void OnDisable()
    {
        pauseAction.action.performed -= OnPausePerformed;
        pauseAction.action.Disable();
    }

    void OnPausePerformed(InputAction.CallbackContext context)
    {
        TogglePause();
    }

    public void TogglePause()
    {
        isPaused = !isPaused;
        menu.SetActive(isPaused);
        // The pages turn the fighters' Move, Attack and Block off while paused and back on after.
        if (isPaused) pages.openMainMenu(); else pages.closeEverything();

        Time.timeScale = isPaused ? 0 : 1;

        // Focusing firstSelected gives gamepad navigation a starting point; clearing it on resume
        // leaves nothing selected.
        if (isPaused && EventSystem.current)
        {
            EventSystem.current.SetSelectedGameObject(firstSelected);
        }
        else if (EventSystem.current)
        {
            EventSystem.current.SetSelectedGameObject(null);
        }
    }

    public void BackToMainMenu()
    {
        // Flips only the flag and the time scale; called while paused, it resumes time (isPaused
        // false, timeScale 1) without hiding the menu or its pages.
        isPaused = !isPaused;
        Time.timeScale = isPaused ? 0 : 1;
    }
}
