using Unity.Cinemachine;
using UnityEngine;

/// <summary>
/// Shake calls go through one impulse source.
/// </summary>
[RequireComponent(typeof(CinemachineImpulseSource))]
public class ScreenShakeManager : MonoBehaviour
{
    static ScreenShakeManager _Instance;

    public static ScreenShakeManager Instance
    {
        get
        {
            if (_Instance == null)
            {
                // Built on demand when none exists; RequireComponent adds the impulse source to
                // the new object.
                _Instance = new GameObject().AddComponent<ScreenShakeManager>();
                _Instance.name = _Instance.GetType().ToString();
            }
            return _Instance;
        }
    }
    CinemachineImpulseSource impulseSource;
    private void Awake()
    {
        // A manager placed in the scene is the instance, so its configured impulse source is used.
        _Instance = this;
        // Caches the impulse source that RequireComponent puts on this object.
        TryGetComponent(out impulseSource);
    }
    
    public void GenerateImpulse()
    {
        impulseSource.GenerateImpulse();
    }
}
