/*
 * Keeps an integer counter that NextScene and PreviousScene step by one, with no bounds; OnDisable
 * sets it back to 0.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "SceneTrackerSO", menuName = "Scriptable Objects/SceneTrackerSO")]
public class SceneTrackerSO : ScriptableObject
{
    public int tracker;
    private void Awake()
    {
    }
    public void NextScene()
    {
        tracker = tracker + 1;
    }
    public void PreviousScene()
    {
        tracker = tracker - 1;
    }
    private void OnDisable()
    {
        tracker = 0;
    }
}
