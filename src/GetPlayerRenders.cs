/*
 * Shows both players' chosen character portraits. Awake reads each player's character ID from the
 * CharacterSO, and Start runs SelectedCharacter for each ID and copies the resulting sprite into
 * that player's Image.
 */
using UnityEngine;
using UnityEngine.UI;

public class GetPlayerRenders : MonoBehaviour
{
    [SerializeField] private Sprite AlmaRender, ChuckRender, VanessaRender, ToddRender, SunthiaRender, EnyoRender, SchimbloRender;
    [SerializeField] private GameObject player1Render, player2Render;
    public CharacterSO CharacterSo;
    private int p1CharID;
    private int p2CharID;
    /// <summary>
    /// Written by SelectedCharacter and read right after each call. An ID outside 1 to 7 leaves it
    /// unchanged, so player 2 would show whatever player 1 got, or null on the first call.
    /// </summary>
    private Sprite characterToRender;

    void Awake() {
        p1CharID = CharacterSo.p1Info.characterID;
        p2CharID = CharacterSo.p2Info.characterID;
    }

    void Start() {
        SelectedCharacter(p1CharID);
        player1Render.GetComponent<Image>().sprite = characterToRender;
        
        SelectedCharacter(p2CharID);
        player2Render.GetComponent<Image>().sprite = characterToRender;
    }

    private void SelectedCharacter(int charID) {
        if (charID == 1) {
            characterToRender = AlmaRender;
        }

        if (charID == 2) {
            characterToRender = ChuckRender;
        }

        if (charID == 3) {
            characterToRender = VanessaRender;
        }

        if (charID == 4) {
            characterToRender = ToddRender;
        }

        if (charID == 5) {
            characterToRender = SunthiaRender;
        }

        if (charID == 6) {
            characterToRender = EnyoRender;
        }

        if (charID == 7) {
            characterToRender = SchimbloRender;
        }
    }
    
}
