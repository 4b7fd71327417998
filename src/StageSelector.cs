/*
 * Binds one player's PlayerInput, found under PlayerConfigurationManager, to the stage select
 * screen. It forwards that player's Confirm, Cancel, Move and NextSong actions to the
 * StageSelectController above it. The controller calls GetPlayerInput with a player index.
 * Handlers attach a frame later and are removed before any rebinding and when this object is
 * destroyed.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class StageSelector : MonoBehaviour
{
    private PlayerInput playerInput;
    private StageSelectController controller;

    private InputAction confirmAction;
    private InputAction cancelAction;
    private InputAction moveAction;
    private InputAction nextSongAction;

    void Start()
    {
        // Found in a parent, so the selector must sit under the controller's hierarchy; every
        // handler calls it without a null check.
        controller = GetComponentInParent<StageSelectController>();
    }

    public void GetPlayerInput(int i)
    {
        if (PlayerConfigurationManager.Instance == null) return;

        var inputs = PlayerConfigurationManager.Instance
            .GetComponentsInChildren<PlayerInput>();

        if (i < 0 || i >= inputs.Length) return; // ← prevents index out of range when only P1 exists

        // Removes handlers from the previously bound actions before the fields are overwritten;
        // otherwise that player's input would keep reaching this screen.
        Unsubscribe();

        playerInput = inputs[i];
        // The stage screen reuses the CharSelect map. FindAction leaves a field null when an
        // action is missing, and both subscribing and unsubscribing skip null fields.
        playerInput.SwitchCurrentActionMap("CharSelect");

        var actionMap = playerInput.actions.FindActionMap("CharSelect");

        confirmAction = actionMap.FindAction("Confirm");
        cancelAction = actionMap.FindAction("Cancel");
        moveAction = actionMap.FindAction("Move");
        nextSongAction = actionMap.FindAction("NextSong");

        // Delay subscription by one frame.
        StartCoroutine(SubscribeNextFrame());
    }

    System.Collections.IEnumerator SubscribeNextFrame()
    {
        yield return null;

        // A second GetPlayerInput in the same frame started another wait; only one set of
        // handlers may stay.
        Unsubscribe();
        if (confirmAction != null)
            confirmAction.performed += OnConfirm;

        if (cancelAction != null)
            cancelAction.performed += OnCancel;

        if (moveAction != null)
            moveAction.performed += OnMove;

        if (nextSongAction != null)
            nextSongAction.performed += OnNextSong;
    }

    void OnConfirm(InputAction.CallbackContext context)
    {
        if (!context.performed) return;
        controller.SelectStage();
    }

    void OnCancel(InputAction.CallbackContext context)
    {
        if (!context.performed) return;
        controller.GoBack();
    }

    void OnMove(InputAction.CallbackContext context)
    {
        if (!context.performed) return;
        Vector2 dir = context.ReadValue<Vector2>();
        controller.UpdateHover(dir);
    }

    void OnNextSong(InputAction.CallbackContext context)
    {
        if (!context.performed) return;
        controller.CycleSong();
    }

    void Unsubscribe()
    {
        if (confirmAction != null)
            confirmAction.performed -= OnConfirm;

        if (cancelAction != null)
            cancelAction.performed -= OnCancel;

        if (moveAction != null)
            moveAction.performed -= OnMove;

        if (nextSongAction != null)
            nextSongAction.performed -= OnNextSong;
    }

    void OnDestroy()
    {
        // The PlayerInput objects belong to the manager, not to this component, so without this
        // their actions would keep calling a destroyed selector.
        Unsubscribe();
    }
}
