using UnityEngine;
using System.Collections;

/// <summary>
/// Spawns one short-lived effect on the frame a dash starts, no faster than once every delayTime
/// seconds.
/// </summary>
public class WhenDashingVFX : MonoBehaviour
{
    public bool canPlay = true;
    public GameObject vfxPrefab;
    public float delayTime = 0.15f;
    public float transparencyLevel = 0.5f; // The new alpha value you want to set
    
    private PlayerStateMachine stateMachine;
    private SpriteRenderer spriteRenderer;
    private bool wasDashing;
    
    void Start()
    {
        // Get reference to the PlayerStateMachine on the same GameObject
        stateMachine = GetComponent<PlayerStateMachine>();
        spriteRenderer = GetComponentInChildren<SpriteRenderer>();
    }

    void Update()
    {
        if (stateMachine == null)
        {
            return;
        }
        
        // Comparing with the last frame makes the effect fire on the start of a dash, not on every
        // frame of it.
        bool isDashingNow = stateMachine.CurrentState == PlayerState.Dashing;
        
        // Only spawn effect on the frame when dashing starts
        if (isDashingNow && !wasDashing)
        {
            SpawnEffect();
        }
        
        wasDashing = isDashingNow;
    }

    private IEnumerator ResetBoolAfterTime(float delay)
    {
        // Wait for the specified delay
        yield return new WaitForSeconds(delay);
        // Set the boolean back to true
        canPlay = true;

    }
    /// <summary>
    /// Needs a SpriteRenderer in the children; Start leaves spriteRenderer null when there is none.
    /// </summary>
    public void ChangeAlpha(float newAlpha)
    {
        
        Color tempColor = spriteRenderer.color;
        tempColor.a = newAlpha; // Set the alpha value
        spriteRenderer.color = tempColor;
    }
    void SpawnEffect()
    {
        if (canPlay)
        {
            // Instantiate the prefab slightly above the object's position, with its rotation
            canPlay = false;
            // Cooldown stops dashes closer than delayTime (0.15 s by default) from spawning a
            // second effect.
            StartCoroutine(ResetBoolAfterTime(delayTime));
            GameObject effect = Instantiate(vfxPrefab, transform.position+ new Vector3(0, 0.4f, 0), transform.rotation);
            // Unparenting leaves the effect in place instead of following the player.
            effect.transform.SetParent(null);
            // The effect removes itself after 0.3 seconds.
            Destroy(effect, 0.3f);
        }
    }
}
