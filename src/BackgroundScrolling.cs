/*
 * Moves a set of sprite layers horizontally to follow a camera or a chosen transform, which gives
 * a parallax effect, and can rescale them when an orthographic camera zooms. Start records the
 * reference x, each layer's start position and local scale, and a baseline orthographic size.
 * LateUpdate then sets each layer's x to its start x plus the reference offset times the layer's
 * scrollSpeed. It also scales each layer by the clamped ratio of the current camera size to that
 * baseline.
 */
using UnityEngine;
using Unity.Cinemachine;

[System.Serializable]
public class BackgroundElement
{
    public SpriteRenderer backgroundSprite; // Background SpriteRenderer
    [Range(0f, 1f)]
    public float scrollSpeed;               // How much this element moves relative to the camera
    /// <summary>
    /// Only x is read back as the scroll anchor; y and z keep whatever the transform has.
    /// </summary>
    [HideInInspector] public Vector3 startPosition; // stored start position
}

public class BackgroundScrolling : MonoBehaviour
{
    [Header("Camera Reference")]
    [SerializeField] private Transform parallaxReference;
    [SerializeField] private CinemachineBrain cinemachineBrain;
    [SerializeField] private BackgroundElement[] backgroundElements; // assign your layers here

    private Camera referenceCamera;
    private float initialReferenceX;
    /// <summary>
    /// A separate flag is needed because 0 is a valid starting x.
    /// </summary>
    private bool hasInitialReferenceX;
    private float baselineOrthographicSize;
    private bool hasBaselineOrthographicSize;
    /// <summary>
    /// Parallel to backgroundElements by index; slots for layers with no sprite stay zero but are
    /// never read.
    /// </summary>
    private Vector3[] baselineElementScales;

    [Header("Zoom Compensation")]
    [SerializeField] private bool compensateCameraZoom = true;
    [SerializeField] private bool useManualBaselineOrthographicSize = true;
    [SerializeField] private float manualBaselineOrthographicSize = 5f;
    /// <summary>
    /// Order of x and y does not matter, since min and max are taken from them each frame.
    /// </summary>
    [SerializeField] private Vector2 zoomCompensationScaleClamp = new Vector2(0.75f, 1.25f);

    void Start()
    {
        if (cinemachineBrain == null)
        {
            cinemachineBrain = FindFirstObjectByType<CinemachineBrain>();
        }

        // Must be sized before any LateUpdate, which indexes it for every layer.
        baselineElementScales = new Vector3[backgroundElements.Length];

        referenceCamera = GetReferenceCamera();
        // A positive manual size takes precedence; otherwise the camera's size at Start becomes
        // the baseline.
        if (useManualBaselineOrthographicSize && manualBaselineOrthographicSize > 0f)
        {
            baselineOrthographicSize = manualBaselineOrthographicSize;
            hasBaselineOrthographicSize = true;
        }
        else if (referenceCamera != null && referenceCamera.orthographic)
        {
            baselineOrthographicSize = referenceCamera.orthographicSize;
            // A zero size is rejected so the ratio computed in LateUpdate never divides by zero.
            hasBaselineOrthographicSize = baselineOrthographicSize > 0f;
        }

        Transform referenceTransform = GetReferenceTransform();
        if (referenceTransform != null)
        {
            initialReferenceX = referenceTransform.position.x;
            hasInitialReferenceX = true;
        }
        
        // record start positions
        for (int i = 0; i < backgroundElements.Length; i++)
        {
            var element = backgroundElements[i];
            if (element.backgroundSprite == null) continue;
            element.startPosition = element.backgroundSprite.transform.position;
            baselineElementScales[i] = element.backgroundSprite.transform.localScale;
        }
    }

    void LateUpdate()
    {
        // The camera lookup is retried each frame until one exists, and the late baseline is taken
        // only when manual mode is off.
        if (referenceCamera == null)
        {
            referenceCamera = GetReferenceCamera();

            if (!hasBaselineOrthographicSize &&
                !useManualBaselineOrthographicSize &&
                referenceCamera != null &&
                referenceCamera.orthographic)
            {
                baselineOrthographicSize = referenceCamera.orthographicSize;
                hasBaselineOrthographicSize = baselineOrthographicSize > 0f;
            }
        }

        Transform referenceTransform = GetReferenceTransform();
        // With no camera or reference at all, this object's own x is used.
        float referenceX = referenceTransform != null ? referenceTransform.position.x : transform.position.x;

        // If no reference existed at Start, the first LateUpdate fixes the zero point instead.
        if (!hasInitialReferenceX)
        {
            initialReferenceX = referenceX;
            hasInitialReferenceX = true;
        }

        float offsetX = referenceX - initialReferenceX;

        float zoomScale = 1f;
        if (compensateCameraZoom && hasBaselineOrthographicSize && referenceCamera != null && referenceCamera.orthographic)
        {
            // With a baseline of 5, size 6 gives 1.2, which is kept, while size 8 gives 1.6, which
            // is clamped to 1.25.
            float rawZoomScale = referenceCamera.orthographicSize / baselineOrthographicSize;
            float minZoomScale = Mathf.Min(zoomCompensationScaleClamp.x, zoomCompensationScaleClamp.y);
            float maxZoomScale = Mathf.Max(zoomCompensationScaleClamp.x, zoomCompensationScaleClamp.y);
            zoomScale = Mathf.Clamp(rawZoomScale, minZoomScale, maxZoomScale);
        }

        // Update each background
        for (int i = 0; i < backgroundElements.Length; i++)
        {
            var element = backgroundElements[i];
            if (element.backgroundSprite == null) continue;
            Transform elementTransform = element.backgroundSprite.transform;

            Vector3 newPos = elementTransform.position;
            newPos.x = element.startPosition.x + (offsetX * element.scrollSpeed);
            elementTransform.position = newPos;

            if (compensateCameraZoom)
            {
                // Scale is always rebuilt from the recorded baseline, so repeated frames never
                // compound it.
                elementTransform.localScale = baselineElementScales[i] * zoomScale;
            }
        }
    }

    private Transform GetReferenceTransform()
    {
        if (parallaxReference != null)
        {
            return parallaxReference;
        }

        if (cinemachineBrain != null && cinemachineBrain.OutputCamera != null)
        {
            return cinemachineBrain.OutputCamera.transform;
        }

        if (Camera.main != null)
        {
            return Camera.main.transform;
        }

        return null;
    }

    /// <summary>
    /// Unlike the position lookup, this ignores parallaxReference, so zoom is always read from a
    /// camera.
    /// </summary>
    private Camera GetReferenceCamera()
    {
        if (cinemachineBrain != null && cinemachineBrain.OutputCamera != null)
        {
            return cinemachineBrain.OutputCamera;
        }

        if (Camera.main != null)
        {
            return Camera.main;
        }

        return null;
    }
}
