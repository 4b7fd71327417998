/*
 * Keeps this object's x at the midpoint between two registered player transforms each frame after
 * movement, leaving y and z unchanged. The first CameraAnchor to wake becomes the shared Instance,
 * and any later copy destroys itself. IsLocked reports whether the players are spread wider than
 * the main camera's view minus a margin on each side.
 */
using UnityEngine;

public class CameraAnchor : MonoBehaviour
{
    public static CameraAnchor Instance;

    public bool IsLocked {get; private set;}
    [SerializeField] private float margin = 0.05f;

    private Transform p1;
    private Transform p2;

    private Camera mainCam;

    void Awake()
    {
        if( Instance != null)
        {
            Destroy(gameObject);
            return;
            
        }

        Instance = this;
        mainCam = Camera.main;
    }

    /// <summary>
    /// Fills p1 first and then p2. A third or later player is ignored, and LateUpdate does nothing
    /// until both slots are set.
    /// </summary>
    public void AddPlayer(Transform player)
    {
        if(p1 == null)
        {
            p1 = player;
            return;
        }

        if (p2 == null)
        {
            p2 = player;
        }

    }

     void LateUpdate()
    {
        if (p1 == null || p2 == null)
        {
            return;
        }


        float halfHeight = mainCam.orthographicSize;
        float halfWidth = halfHeight * mainCam.aspect;
        // Example: orthographicSize 5, aspect 16:9 and margin 0.05 give halfWidth about 8.89 and
        // usableWidth about 8.0, so IsLocked turns true once the players are 16 or more units
        // apart.
        float usableWidth = halfWidth - (halfWidth*2* margin);

        float leftX = Mathf.Min(p1.position.x, p2.position.x);
        float rightX = Mathf.Max(p1.position.x, p2.position.x);

        float span = rightX - leftX;

        if (span >= usableWidth * 2f)
        {
            IsLocked = true;
            float centerX = (leftX + rightX) / 2f;
            transform.position = new Vector3(centerX, transform.position.y, transform.position.z);
        }
        else
        {
            IsLocked = false;
            float targetX = (leftX + rightX) / 2;
            transform.position = new Vector3(targetX, transform.position.y, transform.position.z);
        }
        
    }
}
