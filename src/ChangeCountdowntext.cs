/*
 * Writes a given string into the TextMeshProUGUI component on this same GameObject.
 */
using UnityEngine;
using TMPro;

public class ChangeCountdowntext : MonoBehaviour
{
    public bool introFinished = false;

    public void setCountDownText(string text) {
        gameObject.GetComponent<TextMeshProUGUI>().text = text;
    }

}
