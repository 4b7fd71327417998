// Stands in for Unity: Rect, an axis-aligned 2D rectangle (only handed to Sprite.Create; nothing reads it).

namespace UnityEngine
{
    public struct Rect
    {
        public Rect(float x, float y, float width, float height)
        {
        }
    }
}
