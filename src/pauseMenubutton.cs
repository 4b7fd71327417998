using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class pauseMenubutton : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI text;
    private string initialtext;
    void Awake()
    {
        // Stores the label once; Awake runs when the button is first shown, before the selection
        // that highlights it, so the "On " prefix is never added twice.
        initialtext = text.text;
    }

    public void HighlightButton()
    {
        // Shows the focused button by adding "On " to its label; Unhighlightbutton puts the stored
        // label back.
        text.text = "On " + initialtext;
        gameObject.GetComponent<Image>().color = Color.gray;
        Debug.Log(gameObject.GetComponent<Image>());
    }
    public void Unhighlightbutton(){
        text.text = initialtext;
        gameObject.GetComponent<Image>().color = Color.white;
    }
    public void PressedButton(){
        gameObject.GetComponent<Image>().color = Color.black;
    }
}
