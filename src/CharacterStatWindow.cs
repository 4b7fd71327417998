using UnityEngine;
using TMPro;

/// <summary>
/// In-menu character card bound to EXTERNAL TMP labels (the Character Select cards) — no
/// CanvasGroup, scale, or presenter animation. Feed it a character name/strength/weakness; the
/// static GameObject shows/hides on hover.
/// </summary>
public class CharacterStatWindow : MonoBehaviour
{
    // External labels from the menu
    [SerializeField] private TMP_Text characterNameText;
    [SerializeField] private TMP_Text strengthText;
    [SerializeField] private TMP_Text weaknessText;

    /// <summary>
    /// Reads activeSelf, so this stays true while a parent object is inactive.
    /// </summary>
    public bool IsVisible => gameObject.activeSelf;

    public void Show(string characterName, string strength, string weakness)
    {
        // Missing labels are skipped, so a card with unassigned fields still shows the rest.
        SetText(characterNameText, characterName);
        // A null strength or weakness still leaves the prefix, e.g. "Strength: ".
        SetText(strengthText, "Strength: " + strength);
        SetText(weaknessText, "Weakness: " + weakness);
        gameObject.SetActive(true);
    }

    // Force a bold weight on the label so external labels are always bold regardless of their inspector font settings
    private void SetText(TMP_Text label, string content)
    {
        if (label == null)
        {
            return;
        }

        label.text = content;
        label.fontStyle = FontStyles.Bold;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
