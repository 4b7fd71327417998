using UnityEngine;
using UnityEngine.UI;

public class HealthUpdater : MonoBehaviour
{
    [SerializeField] private Slider healthSlider;

    /// <summary>
    /// Sets the range first, then fills the bar, so the new value isn't clamped to an older
    /// maximum.
    /// </summary>
    public void SetMaxHealth(int maxHealth)
    {
        healthSlider.maxValue = maxHealth;
        healthSlider.value = maxHealth;
    }

    /// <summary>
    /// The slider clamps this to the range set in SetMaxHealth.
    /// </summary>
    public void UpdateHealth(int health)
    {
        healthSlider.value = health;
    }

    // Since both UIs will use this script, this will flip the direction of their HP bar based on their player index
    public void FlipSlider(int player)
    {
        // Player 1 will have their UI align against the left side
        if (player == 1)
        {
            healthSlider.direction = Slider.Direction.RightToLeft;
        }

        // Player 2 will have their UI align against the right side
        else if (player == 2)
        {
            // Indices other than 1 and 2 keep the prefab's direction.
            healthSlider.direction = Slider.Direction.LeftToRight;
        }
    }



}
