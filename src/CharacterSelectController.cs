/*
 * Runs the character select screen for up to two players. UpdateValues copies each CharaSelector's
 * index and confirmed flag into this controller, then UpdateVisuals redraws portraits, names, the
 * back and ready buttons and every card's highlight. Selectors call UpdateValues after a move and
 * ConfirmClick or ConfirmBack after a confirm. ConfirmClick stores 1-based character IDs and loads
 * the battle only once the ready button has been visible since an earlier frame. With one player
 * configuration, player-two state is left as it was and its portrait is hidden.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UI.SceneManagement;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CharacterSelectController : MonoBehaviour
{
    [SerializeField] private CharaSelector p1Selector;
    [SerializeField] private CharaSelector p2Selector;
    [SerializeField] private GameObject p1Portrait;
    [SerializeField] private GameObject p2Portrait;
    
    [SerializeField] private TextMeshProUGUI p1Name;
    [SerializeField] private TextMeshProUGUI p2Name;
    
    /// <summary>
    /// The length of this array is the range CharaSelector.AdjustIndex wraps into: with 7 cards an
    /// index moving right from 6 wraps to 0.
    /// </summary>
    [SerializeField] public CharacterCard[] characterCards;
    [SerializeField] private GameObject backButton;
    [SerializeField] private GameObject readyButton;
    [SerializeField] private Sprite highlightedBackButton;
    [SerializeField] private Sprite normalBackButton;
    [SerializeField] private AudioSource readyAudio;
    [SerializeField] private AudioSource backAudio;
    
    [Header("Portrait Art")]
    [SerializeField] private Sprite AlmaPortrait;
    [SerializeField] private Sprite ChuckPortrait;
    [SerializeField] private Sprite VanessaPortrait;
    [SerializeField] private Sprite ToddPortrait;
    [SerializeField] private Sprite SunthiaPortrait;
    [SerializeField] private Sprite SchimbloPortrait;
    [SerializeField] private Sprite EnyoPortrait;
    [SerializeField] private Animator animatePortraitP1;
    [SerializeField] private Animator animatePortraitP2;
    /// <summary>
    /// Slot 0 belongs to player one and slot 1 to player two; each redraw compares the two arrays
    /// to decide whether to replay the portrait's appear animation.
    /// </summary>
    private Sprite[] currentPortrait = new Sprite[2];
    private Sprite[] previousPortrait = new Sprite[2];
    
    private Image backImage;
    
    private int p1Index;
    private int p2Index;

    private bool p1Confirmed;
    private bool p2Confirmed;
    
    private bool matchReady;
    /// <summary>
    /// Holds the frame on which the ready button was switched on, and -1 while it is hidden. A
    /// confirm press calls UpdateValues and then ConfirmClick in the same handler, so the press
    /// that makes the match ready sets readyFrame to the current frame and the frameCount &gt;
    /// readyFrame check stops that same press from starting the battle.
    /// </summary>
    private int readyFrame = -1;
    
    private LoadStageSelect loadStageSelect;
    private LoadMainMenu loadMenu;
    private LoadBattle loadBattle;
    
    [Header("Stat Windows")]
    [SerializeField] private CharacterStatWindow p1StatWindow;
    [SerializeField] private CharacterStatWindow p2StatWindow;

    /// <summary>
    /// Indexed by selector index, so its order must match the cases in GetPortraitSprite and
    /// GetCharacterName. Because the field is serialized, values saved in the scene or prefab
    /// replace this initializer.
    /// </summary>
    [SerializeField] private CharacterStatData[] characterStats = new CharacterStatData[] // private data for the statWindow
    {
        new CharacterStatData {characterName = "Alma", strength = "Fast", weakness = "Short Range"},                //  0
        new CharacterStatData {characterName = "Chuck", strength = "Long Range", weakness = "Slow"},               //  1
        new CharacterStatData {characterName = "Vanessa", strength = "Sliding attacks", weakness = "Slippery"},     //  2
        new CharacterStatData {characterName = "Todd", strength = "Deceptive Range", weakness = "Harder to control"},       //  3
        new CharacterStatData {characterName = "Sunthia", strength = "Fast", weakness = "Short Range"},             //  4
        new CharacterStatData {characterName = "Enyo", strength = "", weakness = ""},                               //  5
        new CharacterStatData {characterName = "Schimblo", strength = "glarp invulgnarp", weakness = "oui mal backdarple"}//  6
    };
    
    [System.Serializable] public struct CharacterStatData { public string characterName; public string strength; public string weakness;}
    
    [HideInInspector]
    public bool goBack;

    public List<PlayerConfiguration> configs;

    public CharacterSO CharacterSo;

    void Awake()
    {
        // Requires PlayerConfigurationManager.Instance to exist by Awake, and the ready and back
        // buttons to carry the components fetched below.
        configs = PlayerConfigurationManager.Instance.GetPlayerConfigs();
        loadStageSelect = readyButton.GetComponent<LoadStageSelect>();
        loadBattle = readyButton.GetComponent<LoadBattle>();
        loadMenu = backButton.GetComponent<LoadMainMenu>();
        backImage = backButton.GetComponent<Image>();
    }

    private void Start() {
        RefreshPlayerInputs();
    }

    /// <summary>
    /// Re-running the refresh re-binds both selectors, and GetPlayerInput resets each selector's
    /// index to 0.
    /// </summary>
    public void InitP2()
    {
        RefreshPlayerInputs();
    }

    public void RefreshPlayerInputs() {
        if (PlayerConfigurationManager.Instance == null) { return; }

        configs = PlayerConfigurationManager.Instance.GetPlayerConfigs();
        p1Selector.GetPlayerInput(0);
        // Player two is bound only when a second configuration exists; otherwise p2Selector keeps
        // whatever binding it had.
        if (configs.Count > 1) p2Selector.GetPlayerInput(1);
        UpdateValues();
    }


    void GoBackToStageSelect(){
        // The ?. skips the scene-history step when trackerSO is null; a back button without a
        // LoadScene component falls back to SceneManager.
        loadMenu.trackerSO?.PreviousScene();
        var loadScene = backButton.GetComponent<LoadScene>();
        if (loadScene != null){loadScene.LoadNextScene("VelnelinTestStageSelect");}
        else { SceneManager.LoadScene("VelnelinTestStageSelect"); }
    }


    public void RequestBackToMainMenu()
    {
        goBack = true;
        backAudio.Play();
        UpdateVisuals();
        StartCoroutine(WaitForBackButton());

    }

    IEnumerator WaitForBackButton()
    {
        // Waits the clip's length in scaled time so the back sound finishes before the scene
        // changes; backAudio needs a clip assigned.
        yield return new WaitForSeconds(backAudio.clip.length);
        GoBackToStageSelect();
    }
    
    

    public void ConfirmClick()
    {
        if (readyButton.activeSelf && Time.frameCount > readyFrame)
        {
            // IDs are 1-based: p1Index 2 and p2Index 0 are stored as 3 and 1.
            CharacterSo.SetCharacterID(p1Index+1,p2Index+1);
            PlayerConfigurationManager.Instance.SetCharacterIDs(p1Index+1, p2Index+1);
            
            if (PersistentMenuMusic.Instance != null) {PersistentMenuMusic.Instance.AudioSource.Stop();}
            
            loadBattle.Load();
        }
        else
        {
            UpdateValues();
        }
    }

    public void ConfirmBack()
    {
        // goBack is read after the selector's UpdateValues call, so it is true here only while
        // player one's index is characterCards.Length + 1.
        if (goBack)
        {
            GoBackToStageSelect();
        }
        
        UpdateValues();
    }

    public void ToggleStatWindow(int playerIndex)
    {
        // Any playerIndex other than 0 selects player two's window.
        CharacterStatWindow window = playerIndex == 0 ? p1StatWindow : p2StatWindow; //if player index is 0 (true) then its p1Statwindow. else its p2StatWindow.
        if (window == null) {return;}
        if (window.IsVisible) { window.Hide();}
        else {ShowStatWindow(playerIndex);}
    }
    
    private void ShowStatWindow(int playerIndex)
    {
        CharacterStatWindow window = playerIndex == 0 ? p1StatWindow : p2StatWindow; //if player index is 0 (true) then its p1Statwindow. else its p2StatWindow.
        if (window == null) {return;}
        // Shows the character the player is currently on; an index outside characterStats leaves
        // the window unchanged.
        int characterIndex = playerIndex == 0 ? p1Index : p2Index;
        if (characterIndex < 0 || characterIndex >= characterStats.Length) { return;}

        CharacterStatData data = characterStats[characterIndex];
        window.Show(data.characterName, data.strength, data.weakness);
    }
    
    public void UpdateValues()
    {
        // The old indices are kept so that an open stat window is refreshed only when that
        // player's cursor has moved.
        int previousP1Index = p1Index;
        int previousP2Index = p2Index;

        p1Index = p1Selector.index;
        p1Confirmed = p1Selector.confirmed;
        
        if (configs.Count != 1)
        {
            p2Index = p2Selector.index;
            p2Confirmed = p2Selector.confirmed;
        }

        if (p1Index != previousP1Index && p1StatWindow != null && p1StatWindow.IsVisible) {ShowStatWindow(0);}
        if (p2Index != previousP2Index && p2StatWindow != null && p2StatWindow.IsVisible) {ShowStatWindow(1);}
        
        // An index equal to the card count is not a character, so a confirmation there is cleared
        // both here and on the selector.
        if (p1Index == characterCards.Length && p1Confirmed)
        {
            p1Confirmed = false;
            p1Selector.confirmed = false;
            UpdateVisuals();
        }
        
        if (configs.Count != 1 && p2Index == characterCards.Length && p2Confirmed)
        {
            p2Confirmed = false;
            p2Selector.confirmed = false;
            UpdateVisuals();
        }
        
        // goBack is recomputed on every call: it stays true only while player one's index is
        // characterCards.Length + 1 and goes back to false at any other index.
        if (p1Index == characterCards.Length + 1)
        {
            goBack = true;
            UpdateVisuals();
        }
        else
        {
            goBack = false;
            Debug.Log(p1Index.ToString() + " : " + p2Index.ToString());
            Debug.Log("confirmed: " + p1Confirmed.ToString() + " : " + p2Confirmed.ToString());
            // The ready state needs both confirmed flags; player two's flag is updated only when
            // there is not exactly one configuration.
            matchReady = p1Confirmed && p2Confirmed;
            
            UpdateVisuals();
        }
    }

    Sprite GetPortraitSprite(int index)
    {
        // Case order must match characterStats; an unknown index returns null, which UpdateVisuals
        // treats as keeping the current portrait.
        switch (index)
        {
            case 0: return AlmaPortrait; 
            case 1: return ChuckPortrait; 
            case 2: return VanessaPortrait; 
            case 3: return ToddPortrait; 
            case 4: return SunthiaPortrait; 
            case 5: return EnyoPortrait; 
            case 6: return SchimbloPortrait; 
            default: return null;
        }
    }

    string GetCharacterName(int index)
    {
        switch (index)
        {
            case 0: return "Alma";
            case 1: return "Chuck";
            case 2: return "Vanessa";
            case 3: return "Todd";
            case 4: return "Sunthia";
            case 5: return "Enyo";
            case 6: return "Schimblo";
            default: return null;
        }
    }
    
    void UpdateVisuals()
    {
        if (configs.Count != 1)
        {
            p1Portrait.SetActive(true);
            p2Portrait.SetActive(true);
        }
        else if (configs.Count == 1)
        {
            p1Portrait.SetActive(true);
            p2Portrait.SetActive(false);
        }
        
        
        if (p1Portrait != null)
        {
            Image img = p1Portrait.GetComponent<Image>();
            // The sprite shown before this redraw is saved, so a null result from
            // GetPortraitSprite keeps the old art, and the animation restarts from time 0 only
            // when the sprite really changed, such as moving from index 1 to 2.
            if (img != null) {previousPortrait[0] = img.sprite;}
            img.sprite = GetPortraitSprite(p1Index);
            
            if (img.sprite == null) {img.sprite = previousPortrait[0];}
            currentPortrait[0] = img.sprite;
            if (previousPortrait[0] != currentPortrait[0]) {animatePortraitP1.Play("AppearRight",-1,0);}
            
            // GetCharacterName returns null for an index outside 0 to 6, which leaves the name
            // text empty.
            p1Name.text = GetCharacterName(p1Index);
        }

        if (p2Portrait != null)
        {
            Image img = p2Portrait.GetComponent<Image>();
            if (img != null) {previousPortrait[1] = img.sprite;}
            img.sprite = GetPortraitSprite(p2Index);
            
            if (img.sprite == null) {img.sprite = previousPortrait[1];}
            currentPortrait[1] = img.sprite;
            if (previousPortrait[1] != currentPortrait[1]) {animatePortraitP2.Play("AppearRight",-1,0);}

            p2Name.text = GetCharacterName(p2Index);
        }

        // While goBack is set, the method returns early, so the ready button, readyFrame and card
        // highlights are not updated on that pass.
        if (goBack)
        {
            backAudio.Play();
            
            if (highlightedBackButton != null)
            {
                backImage.sprite = highlightedBackButton;
            }
            return;
        }
        else
        {
            if (normalBackButton != null)
            {
                backImage.sprite = normalBackButton;
            }
        }
        
        if (matchReady)
        {
            
            // Only the change from hidden to shown plays the ready sound and records readyFrame;
            // later redraws while still ready keep the earlier frame.
            if (!readyButton.activeSelf)
            {
                
                readyAudio.Play();
                readyButton.SetActive(true);
                readyFrame = Time.frameCount;
            }
            
        }
        else
        {
            readyButton.SetActive(false);
            readyFrame = -1;
        }
        
        // With one configuration isP2Hovering is always false, and a confirmation sprite appears
        // only on the card its player is hovering.
        for (int i = 0; i < characterCards.Length; i++)
        {
            bool isP1Hovering = i == p1Index;
            bool isP2Hovering = configs.Count != 1 && (i == p2Index);
            
            if (characterCards[i] != null)
            {
                characterCards[i].UpdateHighlight(isP1Hovering, isP2Hovering);
                // These locals hide the fields of the same name, so this. is needed to read the
                // stored confirmation flags.
                bool p1Confirmed = isP1Hovering && this.p1Confirmed;
                bool p2Confirmed = isP2Hovering && this.p2Confirmed;
                characterCards[i].UpdateConfirmation(p1Confirmed, p2Confirmed);
            }
        }
    }
}
