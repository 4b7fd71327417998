/*
 * Turns vsync off so that targetFrameRate, set on Awake, governs frame pacing.
 */
using UnityEngine;

public class FrameRateSetter : MonoBehaviour
{
    [SerializeField] private int targetFPS = 60;
    
    void Awake()
    {
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = targetFPS;
    }
}
