using UnityEngine;

/// <summary>
/// Plays a single persistent menu music AudioSource across Boot → MainMenu (i.e., splash → title).
/// Only the first instance survives; later copies destroy themselves on Awake, so only one menu
/// music loop plays at a time. Attach to any GameObject in the boot scene (singleton).
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class PersistentMenuMusic : MonoBehaviour
{
    private static PersistentMenuMusic _instance;
    private AudioSource _audioSource;

    [Tooltip("Main menu music clip (Main Theme - DradeVex KO Theme - TelleDor Knockout - Jan Morrow). " +
             "Used as a fallback if the AudioSource clip is not already set.")]
    [SerializeField]
    private AudioClip defaultMenuMusic;

    public static PersistentMenuMusic Instance
    {
        get { return _instance; }
    }

    public AudioSource AudioSource
    {
        get { return _audioSource; }
    }

    private void Awake()
    {
        // Later copies destroy themselves before touching the static, so the first loop keeps
        // playing without a restart.
        if (_instance != null)
        {
            Destroy(gameObject);
            return;
        }

        _instance = this;
        DontDestroyOnLoad(gameObject);

        // Tag carried by this persistent music source
        gameObject.tag = "Music Source";

        _audioSource = GetComponent<AudioSource>();

        // A clip already set on the AudioSource wins; the default only fills an empty slot.
        if (_audioSource != null && _audioSource.clip == null && defaultMenuMusic != null)
        {
            _audioSource.clip = defaultMenuMusic;
        }
    }

    private void Start()
    {
        // Skipped while already playing, so a source started by playOnAwake is not restarted.
        if (_audioSource != null && !_audioSource.isPlaying && _audioSource.clip != null)
        {
            _audioSource.Play();
        }
    }

    private void OnDestroy()
    {
        // Destroyed duplicates also run OnDestroy; only the owner may clear the static.
        if (_instance == this)
        {
            _instance = null;
        }
    }
}
