/*
 * Hides the assigned controls menu whenever the UI map's Cancel action fires, and listens for that
 * action only while this component is enabled.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class InputCancelListener : MonoBehaviour
{
    // Input system stuff
    private InputAction cancelAction;
    [SerializeField]
    private GameObject controlsMenu;
    public InputActionAsset inputAsset;

    private void Awake()
    {
        // The lookup happens in Awake so that OnEnable, which runs after it, has an action to
        // enable.
        cancelAction = inputAsset.FindActionMap("UI").FindAction("Cancel");
        cancelAction.performed += OnCancelPerformed;
    }

    private void OnEnable()
    {
        cancelAction.Enable();
    }

    private void OnDisable()
    {
        cancelAction.Disable();
    }

    private void OnDestroy()
    {
        cancelAction.performed -= OnCancelPerformed;
    }

    private void OnCancelPerformed(InputAction.CallbackContext context)
    {
        controlsMenu.SetActive(false);
    }

}
