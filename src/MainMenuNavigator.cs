using System.Collections;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.UI;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Moves a horizontal button selection from the CharSelect map's Move and Confirm actions instead
/// of the stock UI module.
/// </summary>
public class MainMenuNavigator : MonoBehaviour
{
    // Bind the same .inputactions asset used by Player input so action names match.
    [SerializeField] private InputActionAsset actionsAsset;
    [SerializeField] private Button[] buttons;

    private InputActionMap charSelectMap;
    private InputAction moveAction;
    private InputAction confirmAction;
    private int selectedIndex;

    // Accept input after a frame to avoid carryover from prior scenes
    private bool canInput;
    public static bool IsBlockedByOverlay; // optional, only used if you have overlays
    
    /// <summary>The same InputActionAsset used by this navigator.</summary>
    public InputActionAsset ActionsAsset => actionsAsset;

    private void Awake()
    {
        // Disable stock UI input module so it doesn't read the same nav actions
        var stockUI = Object.FindFirstObjectByType<InputSystemUIInputModule>();
        if (stockUI != null) stockUI.enabled = false;

        // We intentionally READ actions from the asset (we do not enable the asset)
        charSelectMap = actionsAsset.FindActionMap("CharSelect");
        moveAction = charSelectMap.FindAction("Move");
        confirmAction = charSelectMap.FindAction("Confirm");
    }

    private void Start()
    {
        // Enabling the map is fine; we never enable the whole asset
        charSelectMap.Enable();
        moveAction.performed += OnMove;
        confirmAction.performed += OnConfirm;

        StartCoroutine(AllowInputNextFrame());

        if (buttons.Length > 0)
            EventSystem.current.SetSelectedGameObject(buttons[0].gameObject);
    }

    private IEnumerator AllowInputNextFrame()
    {
        yield return null;
        canInput = true;
    }

    private void OnDestroy()
    {
        // VERY IMPORTANT: unsubscribe and disable so nothing leaks to next scene
        if (moveAction != null)    moveAction.performed   -= OnMove;
        if (confirmAction != null) confirmAction.performed -= OnConfirm;
        if (charSelectMap != null) charSelectMap.Disable();

        // Static flag is reset so the next scene doesn't start blocked.
        IsBlockedByOverlay = false;
    }

    private void OnMove(InputAction.CallbackContext ctx)
    {
        if (!canInput || IsBlockedByOverlay) return;
        var v = ctx.ReadValue<Vector2>();
        // Needs more than 0.5 on x; vertical input is ignored, and each performed event moves one
        // step.
        if (v.x > 0.5f) SetIndex(selectedIndex + 1);
        else if (v.x < -0.5f) SetIndex(selectedIndex - 1);
    }

    private void SetIndex(int newIndex)
    {
        // Clamped, not wrapped: moving left from index 0 stays at 0.
        selectedIndex = Mathf.Clamp(newIndex, 0, buttons.Length - 1);
        EventSystem.current.SetSelectedGameObject(buttons[selectedIndex].gameObject);
    }

    private void OnConfirm(InputAction.CallbackContext ctx)
    {
        if (!canInput || IsBlockedByOverlay) return;
       buttons[selectedIndex].onClick.Invoke();

    }
    
    /// <summary>
    /// Both input handlers check canInput, so this blocks or restores them.
    /// </summary>
    public void SetInputEnabled(bool enabled)
    {
        canInput = enabled;
    }


}
