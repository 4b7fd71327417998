/*
 * Shows one selectable card's per-player cursor overlays and confirmation art. Awake takes the
 * card's second and third children as the player-one and player-two overlays. UpdateHighlight
 * shows or hides each overlay by hover state and plays the hover sound when a cursor lands on the
 * card. UpdateConfirmation swaps each overlay's Image sprite between its unselected and selected
 * art. CharacterSelectController calls both, in that order, for each non-null card on every visual
 * refresh.
 */
using UnityEngine;

public class CharacterCard : MonoBehaviour
{
    [Header("Visuals")]
    [SerializeField] private GameObject characterPortrait1;
    [SerializeField] private GameObject characterPortrait2;
    [SerializeField] private AudioSource characterHover;
    [SerializeField] private AudioSource characterPress;
    [SerializeField] private Sprite p1Unselected;
    [SerializeField] private Sprite p1Selectedd;
    [SerializeField] private Sprite p2Unselected;
    [SerializeField] private Sprite p2Selectedd;

    private GameObject p1card;
    private GameObject p2card;

    private bool firstLoad = true;

    private void Awake()
    {
        // Child order matters: child 0 is not used here, child 1 is player one's overlay and child
        // 2 is player two's, so the card needs at least three children.
        p1card = transform.GetChild(1).gameObject;
        p2card = transform.GetChild(2).gameObject;
    }

    public void UpdateHighlight(bool isP1Hovering, bool isP2Hovering)
    {
        // Only a cursor arriving on this card is a move; a refresh that leaves it as it was is not.
        bool cursorArrived = isP1Hovering && !p1card.activeSelf || isP2Hovering && !p2card.activeSelf;
        // cursorArrived is computed before the overlays are toggled, because afterwards activeSelf
        // would already equal the hover flags and no arrival could be seen.
        if (p1card != null)
        {
            if (isP1Hovering) {p1card.SetActive(true);}
            else { p1card.SetActive(false);}
        }
        if (p2card != null)
        {
            if (isP2Hovering) {p2card.SetActive(true);}
            else {p2card.SetActive(false);}
        }

        // firstLoad mutes the card's first refresh, so the initial pass that places both cursors
        // on card 0 plays no hover sound.
        if (!firstLoad && cursorArrived) {characterHover.Play();}
        firstLoad = false;
    }

    public void UpdateConfirmation(bool isP1Confirmed, bool isP2Confirmed)
    {
        if (p1card != null)
        {
            if (isP1Confirmed)
            {p1card.GetComponent<UnityEngine.UI.Image>().sprite = p1Selectedd;}
            else
            {p1card.GetComponent<UnityEngine.UI.Image>().sprite = p1Unselected;}
        }
        if (p2card != null)
        {
            if (isP2Confirmed)
            {p2card.GetComponent<UnityEngine.UI.Image>().sprite = p2Selectedd;}
            else
            {p2card.GetComponent<UnityEngine.UI.Image>().sprite = p2Unselected;}
        }
        
    }
}
