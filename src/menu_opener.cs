using UnityEngine;
using UnityEngine.InputSystem;

public class menu_opener : MonoBehaviour
{
    
    private GameObject menuObject;
    InputAction menu_button;
    PlayerInput playerInput;
    private bool pressed = false;
    void Awake()
    {
        // Find the GUI
        menuObject = GameObject.Find("Sound Manager").transform.GetChild(0).gameObject;
        TryGetComponent<PlayerInput>(out playerInput);
        // Needs PlayerInput on this object with a GameplayControls map holding Menu.
        var map = playerInput.actions.FindActionMap("GameplayControls");

        menu_button = map.FindAction("Menu");
    }

    // Update is called once per frame
    void Update()
    {
        if (!pressed && menu_button.IsPressed()) //if menu button is pressed and it wasnt the previous frame
        {
            // Holding the button toggles once; it must be released and pressed again to toggle
            // back.
            menuObject.SetActive(!menuObject.activeSelf);
        }
        pressed = menu_button.IsPressed();
    }
}
