// Stands in for Unity: UI Graphic, MaskableGraphic and Image (plain data, nothing is drawn).
namespace UnityEngine.UI
{
    public abstract class Graphic : EventSystems.UIBehaviour
    {
        private static Material s_DefaultUI;

        private Color m_Color = Color.white;
        private Material m_Material;

        // Like Unity, a Graphic without its own material reports the shared default UI material.
        public static Material defaultGraphicMaterial
        {
            get
            {
                if (s_DefaultUI == null)
                {
                    s_DefaultUI = new Material(Shader.Find("UI/Default")) { name = "Default UI Material" };
                }
                return s_DefaultUI;
            }
        }

        public virtual Color color { get => m_Color; set => m_Color = value; }
        public virtual Material material { get => m_Material != null ? m_Material : defaultGraphicMaterial; set => m_Material = value; }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        private Sprite m_Sprite;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
    }
}
