using UnityEngine;
using UnityEngine.UI;

public class RoundUpdater : MonoBehaviour
{
    [SerializeField] private Slider roundBar;

    public void SetMaxRound(int maxRound)
    {
        roundBar.maxValue = maxRound;

        // Full round value
        roundBar.value = maxRound;
    }

    /// <summary>
    /// PlayerUIController passes only 0 or 1; the slider clamps to its current range.
    /// </summary>
    public void UpdateRound(int round)
    {
        roundBar.value = round;
    }

    /// <summary>
    /// Indices other than 1 and 2 keep the prefab's direction.
    /// </summary>
    public void FlipSlider(int player)
    {
        // Player 1 will have their UI align against the left side
        if (player == 1)
        {
            roundBar.direction = Slider.Direction.RightToLeft;
        }

        // Player 2 will have their UI align against the right side
        else if (player == 2)
        {
            roundBar.direction = Slider.Direction.LeftToRight;
        }
    }
}
