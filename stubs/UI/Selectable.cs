// Stands in for Unity: UI Selectable, ColorBlock and Button (no navigation or colour transitions).
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public struct ColorBlock
    {
        public Color selectedColor { get; set; }

        public static ColorBlock defaultColorBlock => new ColorBlock
        {
            selectedColor = new Color(245f / 255f, 245f / 255f, 245f / 255f, 1f)
        };
    }

    public class Selectable : UIBehaviour
    {
        private ColorBlock m_Colors = ColorBlock.defaultColorBlock;
        private bool m_Interactable = true;

        public ColorBlock colors { get => m_Colors; set => m_Colors = value; }
        /// <summary>
        /// Turning this off keeps the selection; Unity clears it when this object is the selected
        /// one.
        /// </summary>
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }
    }
}
