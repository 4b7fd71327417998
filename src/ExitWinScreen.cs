/*
 * Lets players leave the win screen. Start switches every PlayerInput under
 * PlayerConfigurationManager to the CharSelect map and routes both its Confirm and Cancel actions
 * to OnConfirm. Update adds elapsed seconds to count. A press loads character select only once
 * count passes half the timeline's duration, or, when no timeline is assigned, only when the
 * active scene is CreditsScene. Unsubscribe detaches the handler from every player before loading.
 * If no PlayerConfigurationManager exists or it has no PlayerInput children, nothing is subscribed
 * and presses do nothing here.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;

public class ExitWinScreen : MonoBehaviour
{
    [SerializeField] private PlayableDirector timeline;
    private InputAction confirmAction;
    private InputAction cancelAction;
    private UI.SceneManagement.LoadCharacterSelect loadCharacterSelect;

    private float count;

    private void Start() {
        loadCharacterSelect = GetComponent<UI.SceneManagement.LoadCharacterSelect>();
        //If we are using the quick exit credits button
        if (PlayerConfigurationManager.Instance == null) {
            return;
        }

        // get the player inputs from the player configuration manager
        var items = PlayerConfigurationManager.Instance.GetComponentsInChildren<PlayerInput>();
        if (items.Length == 0) {
            return;
        }
        Debug.Log(items.Length);
        foreach (var item in items) {
            item.SwitchCurrentActionMap("CharSelect");

            //from this input we want the confirm action.
            var map = item.actions.FindActionMap("CharSelect");

            // These fields are overwritten on each pass; subscribing inside the loop is what
            // attaches every player, not just the last one.
            confirmAction = map.FindAction("Confirm");
            cancelAction = map.FindAction("Cancel");
            
            Subscribe();
            
        }
    }
    
    private void Subscribe()
    {
        
        if (confirmAction != null)
            confirmAction.performed += OnConfirm;
        if (cancelAction != null)
            cancelAction.performed += OnConfirm;
        
    }

    private void OnConfirm(InputAction.CallbackContext context)
    {
        if (!context.performed) return;
        
        if (!timeline) {
            if (SceneManager.GetActiveScene().name == "CreditsScene") {
                Unsubscribe();
                loadCharacterSelect.Load();
            }
            return;
        }
        
        // Example: a 4-second timeline accepts a press once count exceeds 2.
        if (count > timeline.duration / 2) {
            Unsubscribe();
            loadCharacterSelect.Load();
        }
    }

    private void Unsubscribe()
    {
        // Every player was subscribed in Start, not only the last one the fields still hold.
        foreach (var item in PlayerConfigurationManager.Instance.GetComponentsInChildren<PlayerInput>()) {
            var map = item.actions.FindActionMap("CharSelect");
            map.FindAction("Confirm").performed -= OnConfirm;
            map.FindAction("Cancel").performed -= OnConfirm;
        }
    }

    private void Update() {
        count += 1f * Time.deltaTime;
    }
    
    
}
