/*
 * Global tick counter: it fixes physics at 60 steps per second and raises OnTick with the new
 * count on each step, starting at 1.
 */
using System;
using UnityEngine;

public class GameTimer : MonoBehaviour
{
    public static GameTimer Instance { get; private set; }
    
    public int CurrentTick { get; private set; }
    
    public event Action<int> OnTick;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }

        Time.fixedDeltaTime = 1f/60f;
    }

    void FixedUpdate()
    {
        CurrentTick++;
        OnTick?.Invoke(CurrentTick);
    }
}
