using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class soundManager : MonoBehaviour
{
    [SerializeField] public float masterVolume = 1.0f;
    [SerializeField] public float sfxVolume = 1.0f;
    [SerializeField] public float musicVolume = 1.0f;
    [SerializeField] public float voiceVolume = 1.0f;
    
    private static soundManager instance;
    private AudioSource[] _sfxPool;
    private int _poolIndex;
    private const int POOL_SIZE = 8;

    [SerializeField] private AudioSource musicSource;
    
    void Awake()
    {
        instance = this; //this is the object that has the soundManager script on it
        _sfxPool = new AudioSource[POOL_SIZE];
        for (int i = 0; i < POOL_SIZE; i++)
        {
            var go = new GameObject($"SFX_{i}"); // each one of these AudioSources is a child obj. this array is so there can be multiple sounds at once
            go.transform.SetParent(transform);
            var src = go.AddComponent<AudioSource>();
            src.playOnAwake = false;
            // 0 makes the effect fully 2D, so volume ignores where the listener is.
            src.spatialBlend = 0f;
            _sfxPool[i] = src;
        }
    }

    public static void playSfx(AudioClip clip)
    {
        // A missing clip or no manager in the scene silently plays nothing.
        if (clip == null || instance == null) {return;}

        //  Respect the mixer newSoundManager volume if one exists in the scene
        float combinedVol = newSoundManager.Instance != null
            ? newSoundManager.Instance.sfxVolume * newSoundManager.Instance.masterVolume
            : instance.sfxVolume * instance.masterVolume;

        // Searches from the last used slot for a free source so the slots are used round-robin,
        // e.g. index 6 checks 6, 7, 0, 1, and so on.
        for (int i = 0; i < instance._sfxPool.Length; i++)
        {
            int idx = (instance._poolIndex + i) % instance._sfxPool.Length;
            if (!instance._sfxPool[idx].isPlaying)
            {
                instance._sfxPool[idx].volume = combinedVol;
                instance._sfxPool[idx].PlayOneShot(clip);
                // Next search starts after the slot just used.
                instance._poolIndex = (idx + 1) % instance._sfxPool.Length;
                return;
            }
        }

        // All busy — reuses the source at the current pool index
        instance._sfxPool[instance._poolIndex].volume= combinedVol; // Update volume on the clip that will be overwrit so if sfx volume changed while in use it is reflected
        // PlayOneShot layers on top of what is already playing in that slot rather than stopping
        // it.
        instance._sfxPool[instance._poolIndex].PlayOneShot(clip);
        instance._poolIndex = (instance._poolIndex + 1) % instance._sfxPool.Length;
    }
    
    public void setMasterVolume(float new_Volume)
    {
        masterVolume = new_Volume; 
        // Music volume is always the music setting scaled by master, e.g. 0.5 * 0.8 gives 0.4.
        musicSource.volume = musicVolume * masterVolume;
    }
    
    public void setSfxVolume(float new_Volume)
    {
        sfxVolume = new_Volume; // read by playSfx on every call
    }
    
    public void setMusicVolume(float new_Volume)
    {
        musicVolume = new_Volume;
        musicSource.volume = musicVolume * masterVolume;
    }
    
    public void setVoiceVolume(float new_Volume)
    {
        voiceVolume = new_Volume; // in case theres announcer voice or character voices to be controlled separately
    }
}
