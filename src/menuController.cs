/*
 * Switches between a main menu and its sound and controls sub-menus, moving event-system focus to
 * each page's default button. Opening the main menu disables the Move, Attack and Block actions on
 * every PlayerInput in the scene and sets menuOpen. closeEverything re-enables those same inputs
 * and hides all three pages.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.EventSystems;

public class menuController : MonoBehaviour
{
    [SerializeField] GameObject soundMenu;
    [SerializeField] GameObject defaultSoundMenuButton;
    [SerializeField] GameObject controlsMenu;
    [SerializeField] GameObject defaultControlsMenuButton;
    [SerializeField] GameObject mainMenu;
    [SerializeField] GameObject defaultMainMenuButton;
    [SerializeField] EventSystem eventSystem;

    public bool menuOpen;
    private PlayerInput[] inputComponents;
    void disableMovementInput()
    {
        // Each call re-scans the scene and replaces the stored array, so enableMovementInput
        // re-enables exactly these inputs. A player added after this call is not in the array.
        inputComponents = FindObjectsByType<PlayerInput>(FindObjectsSortMode.None);
        foreach (PlayerInput inputComponent in inputComponents)
        {
            inputComponent.actions.FindAction("Move").Disable();
            inputComponent.actions.FindAction("Attack").Disable();
            inputComponent.actions.FindAction("Block").Disable();
            print(inputComponent.gameObject.name);
        }
    }
    /// <summary>
    /// Walks the array filled by disableMovementInput, so openMainMenu must run before
    /// closeEverything; otherwise inputComponents is still null.
    /// </summary>
    void enableMovementInput(){
        foreach (PlayerInput inputComponent in inputComponents)
        {
            inputComponent.actions.FindAction("Move").Enable();
            inputComponent.actions.FindAction("Attack").Enable();
            inputComponent.actions.FindAction("Block").Enable();
        }
    }

    /// <summary>
    /// Opening a sub-menu hides only the main menu; the other sub-menu is left as it is.
    /// </summary>
    public void openSoundMenu(){
        mainMenu.SetActive(false);
        soundMenu.SetActive(true);
        eventSystem.SetSelectedGameObject(defaultSoundMenuButton);
    }

    public void openControlsMenu(){
        mainMenu.SetActive(false);
        controlsMenu.SetActive(true);
        eventSystem.SetSelectedGameObject(defaultControlsMenuButton);
    }
    public void openMainMenu(){
        // Inputs are disabled before the page is shown, and menuOpen is set for other code to
        // read.
        disableMovementInput();
        menuOpen = true;
        soundMenu.SetActive(false);
        controlsMenu.SetActive(false);
        mainMenu.SetActive(true);
        eventSystem.SetSelectedGameObject(defaultMainMenuButton);
    }
    /// <summary>
    /// Hides all three pages but does not clear the event-system selection.
    /// </summary>
    public void closeEverything(){
        enableMovementInput();
        menuOpen = false;
        mainMenu.SetActive(false);
        controlsMenu.SetActive(false);
        soundMenu.SetActive(false);
    }
    
}
