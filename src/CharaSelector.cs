using System;
using System.Collections;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Per-player input handler; keeps a cursor index over the character cards and reports every change
/// to the controller.
/// </summary>
public class CharaSelector : MonoBehaviour
{
    PlayerInput playerInput;
    CharacterSelectController controller;
    private InputAction moveAction;
    private InputAction confirmAction;
    private InputAction cancelAction;
    private InputAction viewStatsAction;

    private int playerIndex;

    public bool confirmed;
    private bool inputCaptured = false;
    public int index;
    
    [SerializeField] private AudioSource confirmAudio;
    
    [SerializeField] private anouncerLinePlayer anouncerLinePlayer;
    
    [SerializeField] private AudioClip[] announcerLinesByCharacterIndex;
    
    void Start()
    {
        controller = GetComponentInParent<CharacterSelectController>();
    }
    
    public void GetPlayerInput(int i) {
        if (PlayerConfigurationManager.Instance == null) { return; }

        PlayerInput[] allInputs = PlayerConfigurationManager.Instance.GetComponentsInChildren<PlayerInput>(); //should access the playerinputs inside of the IPlayerInputManager prefab that gets instantiated before we load the characterselection scene
        if (i < 0 || i >= allInputs.Length) { return; }   //just a bounds check for the line below

        // Drops earlier handlers so calling this again does not subscribe twice.
        Unsubscribe();
        
        // Every (re)assignment of input resets the cursor to the first card.
        index = 0;
        
        playerIndex = i;
        playerInput = allInputs[i];
        playerInput.SwitchCurrentActionMap("CharSelect");
        
        var map = playerInput.actions.FindActionMap("CharSelect"); // the actions are looked up through the map instead of directly
        moveAction = map.FindAction("Move");
        confirmAction = map.FindAction("Confirm");
        cancelAction = map.FindAction("Cancel");
        viewStatsAction = map.FindAction("NextSong");
        
        StartCoroutine(SubscribeNextFrame());
    }

    System.Collections.IEnumerator SubscribeNextFrame() // couldnt trigger events on first frame so this created some delay
    {
        yield return null; // wait 1 frame
        Unsubscribe(); // a second GetPlayerInput in the same frame started another wait
        if (moveAction != null)
        {
            moveAction.performed += OnMove;
            moveAction.canceled += OnMove;
        }
        if (confirmAction != null)
        {
            confirmAction.performed += OnConfirm;
        }
        if (cancelAction != null)
            cancelAction.performed += OnCancel;
        if (viewStatsAction != null){viewStatsAction.performed += OnViewStats;}
    }

    public void OnMove(InputAction.CallbackContext context)
    {
        if (confirmed) return; // can't move if you've confirmed. would disable the stat view button before this was implemented
    
        // Releasing the stick re-arms movement; one push moves the cursor exactly one card.
        if (context.canceled) { inputCaptured = false; return; } // new frame, allow new input
    
        Vector2 input = context.ReadValue<Vector2>(); // get input

        if (inputCaptured)
        {
            return;
        } // if input has been captured have to return to neutral position before allowed to capture again.

        // Deadzone: stick must pass half deflection before it counts as a move.
        if (input.magnitude > 0.5f) 
        {
                AdjustIndex(input);
                inputCaptured = true;
        }
    }

    public void OnConfirm(InputAction.CallbackContext context){
        if (context.performed) //event has occurred
        {
            if (!confirmed)
            {
                // Throws if the announcer array is shorter than the card index.
                this.anouncerLinePlayer.line = announcerLinesByCharacterIndex[index];
                this.anouncerLinePlayer.playLine();
            }

            // Confirm is set before the controller reads values, so the same press can make the
            // match ready.
            if (!confirmed) {confirmed = true;}
            controller.UpdateValues();
            if (controller.goBack) {controller.ConfirmBack();}
            else {controller.ConfirmClick(); }
            Debug.Log("Confirm Pressed");
            confirmAudio.Play();
        } 
    }
    
    public void OnViewStats(InputAction.CallbackContext context)
    {
        if (!context.performed) return;
        controller.ToggleStatWindow(playerIndex);
    }
    
    public void OnCancel(InputAction.CallbackContext context)
    {
        if (!context.performed) return; 
        
        // Cancel first un-confirms; only a second cancel while unconfirmed leaves the screen.
        if (confirmed) { // if your confirmed then pressing cancel will make you unconfirmed
            confirmed = false;

            // Clears the captured flag so the player can move right away, since move release
            // events were ignored while confirmed.
            inputCaptured = false;
            controller.UpdateValues();
            
            Debug.Log("Cancel Pressed");
        } 
        else { // if you aren't confirmed then pressing cancel will navigate you back
            controller.RequestBackToMainMenu(); 
        }
    }

    void AdjustIndex(Vector2 input)
    {
        if(input.x >0) 
        { index++; }// switch to sprite
        else if (input.x<0){ index--;} // switch to sprite
        
    

        int cardCount = controller.characterCards.Length; 

        // Wraps both ways: with 7 cards, -1 becomes 6 and 7 becomes 0, so the cursor stays on a
        // card.
        index = ((index % cardCount) + cardCount) % cardCount;
        
        controller.UpdateValues();
    
        Debug.Log($"Index adjusted to: {index}");
    }
    
    void OnDestroy()
    {
        Unsubscribe();
    }

    void Unsubscribe()
    {
        if (moveAction != null)
        {
            moveAction.performed -= OnMove;
            moveAction.canceled -= OnMove;
        }
        if (confirmAction != null){confirmAction.performed -= OnConfirm;}
        if (cancelAction != null) cancelAction.performed -= OnCancel;
        if (viewStatsAction != null){viewStatsAction.performed -= OnViewStats;}
    }
    
    void Update()
    {
        
    }
}
