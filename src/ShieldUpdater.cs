using UnityEngine;
using UnityEngine.UI;

public class ShieldUpdater : MonoBehaviour
{
    [SerializeField] private Slider shieldBar;

    public void SetMaxShield(int maxShield)
    {
        shieldBar.maxValue = maxShield;

        // Full shield value
        shieldBar.value = maxShield;
    }

    /// <summary>
    /// PlayerUIController passes only 0 or 1; the slider clamps to its current range.
    /// </summary>
    public void UpdateShield(int shield)
    {
        shieldBar.value = shield;
    }

    /// <summary>
    /// Indices other than 1 and 2 keep the prefab's direction.
    /// </summary>
    public void FlipSlider(int player)
    {
        // Player 1 will have their UI align against the left side
        if (player == 1)
        {
            shieldBar.direction = Slider.Direction.RightToLeft;
        }

        // Player 2 will have their UI align against the right side
        else if (player == 2)
        {
            shieldBar.direction = Slider.Direction.LeftToRight;
        }
    }

    /// <summary>
    /// Returns the value after the slider's clamping.
    /// </summary>
    public float GetShieldUIValue()
    {
        return shieldBar.value;
    }


}
