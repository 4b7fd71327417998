// Stands in for Unity: TextMeshPro TMP_Text and TextMeshProUGUI (the text is kept as data, not drawn).
using UnityEngine.UI;

namespace TMPro
{
    public enum FontStyles
    {
        Normal = 0x0,
        Bold = 0x1
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        private string m_text = string.Empty;
        private FontStyles m_fontStyle = FontStyles.Normal;

        public virtual string text { get => m_text; set => m_text = value; }
        public FontStyles fontStyle { get => m_fontStyle; set => m_fontStyle = value; }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
