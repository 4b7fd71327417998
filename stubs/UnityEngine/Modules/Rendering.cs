// Stands in for Unity: renderers, sprites, textures, materials and shaders, as plain data (nothing is drawn).
namespace UnityEngine
{
    public class Renderer : Component
    {
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class Sprite : Object
    {
        private Sprite()
        {
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            // All arguments are ignored, so the sprite holds no texture, rect or pivot; Unity's
            // Sprite.Create builds it from that region of the texture.
            return new Sprite();
        }
    }

    public enum TextureFormat { RGBA32 = 4 }

    public enum FilterMode { Point, Bilinear }

    public enum TextureWrapMode { Repeat, Clamp }

    public class Texture : Object
    {
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
    }

    public class Texture2D : Texture
    {
        private Color[] pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            pixels = new Color[width * height];
        }

        public void SetPixels(Color[] colors)
        {
            if (colors == null || colors.Length != pixels.Length)
                throw new System.ArgumentException("SetPixels: the array must hold width * height colors.");
            colors.CopyTo(pixels, 0);
        }

        /// <summary>
        /// Does nothing here; in Unity, Apply uploads the set pixels to the GPU.
        /// </summary>
        public void Apply()
        {
        }
    }

    public class Shader : Object
    {
        // No shader database: any name resolves to a shader carrying that name.
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }
    }

    public class Material : Object
    {
        public Material(Shader shader)
        {
            name = shader != null ? shader.name : "";
        }

        public Color color { get; set; } = Color.white;
    }
}

namespace UnityEngine.Rendering
{
    // Gives `using UnityEngine.Rendering;` a namespace to resolve; src uses nothing from it.
    internal static class NamespaceMarker
    {
    }
}
