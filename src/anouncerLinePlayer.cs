/*
 * Plays an assigned clip through a shared audio source, found by object name in Start, and can
 * play it at once.
 */
using UnityEngine;

public class anouncerLinePlayer : MonoBehaviour
{
    [SerializeField]
    private float volumeScale = 1f;
    [SerializeField]
    public AudioClip line;
    [SerializeField]
    private bool playOnAwake;
    private AudioSource Source;
    void Start()
    {
        Source = GameObject.Find("anouncerVoiceSource").GetComponent<AudioSource>();
        if (playOnAwake == true)
            playLine();
    }

    public void playLine()
    {
        // PlayOneShot lets several lines overlap on the one shared source.
        Source.PlayOneShot(line, volumeScale);
    }
}
