/*
 * Gives a character a soft, flattened dark ellipse at its feet. Awake builds or reuses the shadow
 * child once, sizing it from the two radii and picking a sorting order. LateUpdate then moves it
 * each frame, after other scripts have moved the character. Every instance shares one static
 * gradient sprite, made on first use, and only tints and scales it.
 */
using UnityEngine;

/// <summary>
/// Shows a SpriteRenderer-based elliptical ground shadow under the character.
///
/// How it works:
///   - Creates (or reuses) a child transform named "[CharacterShadow]" at
///     groundOffsetY below this transform, with its own SpriteRenderer
///   - Uses a one-time procedurally generated radial-gradient circle sprite
///   - Repositions the shadow in world space every LateUpdate
/// </summary>
[DisallowMultipleComponent]
public class CharacterShadow : MonoBehaviour
{
    /// <summary>
    /// With radiusY this becomes the child's localScale: at 0.55 the one-unit sprite is scaled to
    /// 1.1, giving a shadow 1.1 units wide before any parent scale.
    /// </summary>
    [Header("Shadow Shape")]
    [Tooltip("Horizontal radius of the ellipse (world units).")]
    [SerializeField] private float radiusX = 0.55f;

    [Tooltip("Vertical radius of the ellipse — smaller gives a flatter, more realistic shadow.")]
    [SerializeField] private float radiusY = 0.18f;

    [Tooltip("Y offset from this transform’s origin where the shadow sits (usually the feet level).")]
    [SerializeField] private float groundOffsetY = -0.05f;

    [Header("Shadow Appearance")]
    [SerializeField] private Color shadowColor = new Color(0f, 0f, 0f, 0.45f);

    [Tooltip("Sorting layer name to place the shadow on.")]
    [SerializeField] private string sortingLayerName = "Default";

    /// <summary>
    /// -9999 is only a sentinel: BuildShadow always replaces it before assigning the renderer's
    /// order.
    /// </summary>
    [Tooltip("Sorting order for the shadow renderer. Leave at -9999 to auto-derive from a sibling SpriteRenderer.")]
    [SerializeField] private int sortingOrder = -9999;

    private SpriteRenderer _shadowRenderer;
    /// <summary>
    /// Static, so all instances share one generated texture and sprite.
    /// </summary>
    private static Sprite _circleSprite;

    void Awake()
    {
        BuildShadow();
    }

    void LateUpdate()
    {
        if (_shadowRenderer == null) return;

        Vector3 worldPos = transform.position;
        worldPos.y += groundOffsetY;

        _shadowRenderer.transform.position = worldPos;
    }

    private void BuildShadow()
    {
        // Reusing a child of this exact name keeps a saved or rebuilt shadow from being
        // duplicated.
        Transform existing = transform.Find("[CharacterShadow]");
        GameObject shadowGO;

        if (existing != null)
        {
            shadowGO = existing.gameObject;
        }
        else
        {
            shadowGO = new GameObject("[CharacterShadow]");
            shadowGO.transform.SetParent(transform, false);
        }

        shadowGO.transform.localPosition = new Vector3(0f, groundOffsetY, 0f);
        shadowGO.transform.localRotation = Quaternion.identity;
        // Doubled because the sprite spans exactly one world unit (64 pixels at 64 pixels per
        // unit), so the scale equals the diameter.
        shadowGO.transform.localScale = new Vector3(radiusX * 2f, radiusY * 2f, 1f);

        _shadowRenderer = shadowGO.GetComponent<SpriteRenderer>();
        if (_shadowRenderer == null)
        {
            _shadowRenderer = shadowGO.AddComponent<SpriteRenderer>();
        }

        _shadowRenderer.sprite = GetOrCreateCircleSprite();
        _shadowRenderer.color = shadowColor;
        _shadowRenderer.sortingLayerName = sortingLayerName;

        int tempSortingOrder = sortingOrder;
        if (tempSortingOrder == -9999)
        {
            // Checks this object first, then its children, including inactive ones. Example: a
            // body renderer at order 5 gives the shadow order 4, drawing it just behind.
            SpriteRenderer childDrawing = GetComponentInChildren<SpriteRenderer>(true);
            if (childDrawing != null && childDrawing != _shadowRenderer)
            {
                tempSortingOrder = childDrawing.sortingOrder - 1;
            }
            else
            {
                // Reached when no renderer is found or when the first one found is the shadow's
                // own.
                tempSortingOrder = -1;
            }
        }

        _shadowRenderer.sortingOrder = tempSortingOrder;
    }

    private static Sprite GetOrCreateCircleSprite()
    {
        if (_circleSprite != null) 
            return _circleSprite;

        int size = 64;
        var tex = new Texture2D(size, size, TextureFormat.RGBA32, false);
        tex.filterMode = FilterMode.Bilinear;
        tex.wrapMode = TextureWrapMode.Clamp;

        Color[] pixels = new Color[size * size];
        
        for (int y = 0; y < size; y++)
        {
            for (int x = 0; x < size; x++)
            {
                // dx and dy map pixel positions to -1..1 around the centre; pixel (48, 32) gives
                // dx 0.5, dy 0 and r 0.5.
                float dx = (x - size / 2f) / (size / 2f);
                float dy = (y - size / 2f) / (size / 2f);
                float r = Mathf.Sqrt(dx * dx + dy * dy);
                
                // Alpha stays 1 up to r 0.55, eases to 0 at r 1 and stays 0 beyond, leaving the
                // corners clear; the renderer's shadowColor then tints it and caps its opacity.
                float alpha = Mathf.Clamp01(1f - Mathf.SmoothStep(0.55f, 1f, r));
                pixels[y * size + x] = new Color(0f, 0f, 0f, alpha);
            }
        }

        tex.SetPixels(pixels);
        tex.Apply();

        _circleSprite = Sprite.Create(
            tex,
            new Rect(0, 0, size, size),
            new Vector2(0.5f, 0.5f),
            pixelsPerUnit: size
        );

        return _circleSprite;
    }
}
