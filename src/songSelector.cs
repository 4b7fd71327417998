/*
 * Drives a menu picker that cycles through a "Random" choice followed by each configured song,
 * showing title and artist and telling the sound manager which battle track to use. Start gets the
 * sound manager, rebuilds the song list from the older serialized arrays when the new one is
 * empty, passes the list to the manager and applies the first selection. songIndex is the shared
 * state: 0 means Random and any higher n means songs[n - 1]. nextSong and previousSong move that
 * index with wraparound and reapply it, which updates labels, the manager's track and, for a
 * concrete song, the preview audio.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class songSelector : MonoBehaviour
{
    [SerializeField] private Image image;
    [SerializeField] private TextMeshProUGUI text;
    [SerializeField] private TextMeshProUGUI artistText;

    [Tooltip("All selectable songs. 'Random' is always prepended as index 0.")]
    [SerializeField] private MusicEntry[] songs;
    [Tooltip("Fallback AudioSource used when PersistentMenuMusic is not present.")]
    [SerializeField] private AudioSource previewSource;
    [SerializeField] private Color highlightedColor;
    [SerializeField] private Color unhighlightedColor;

    // Legacy fields kept so the serialized scene doesn't break.
    // Data has been migrated to the 'songs' MusicEntry array.
    [HideInInspector, SerializeField] private int mainThemeCount = 2;
    [HideInInspector, SerializeField] private string[] songNames;
    [HideInInspector, SerializeField] private AudioClip[] songClips;
    [HideInInspector, SerializeField] private AudioClip[] characterThemes;

    private int songIndex;
    private newSoundManager audioManager;

    private void Start()
    {
        audioManager = newSoundManager.Instance;

        // Ensure the songs array exists. If not, build it from old serialized data.
        if (songs == null || songs.Length == 0)
        {
            if (songClips != null && songClips.Length > 0)
                BuildSongsFromLegacy();
        }

        // Inform the sound manager of available songs so it can pick one at random.
        if (audioManager != null && songs != null)
        {
            audioManager.SetAvailableSongs(songs);
        }

        // When the shared menu music is already playing, the first selection only updates labels
        // and the manager, so the running track is not replaced by a preview.
        bool persistentReady = false;

        // Prefer the persistent menu music source so there is only one track playing
        if (PersistentMenuMusic.Instance != null)
        {
            previewSource = PersistentMenuMusic.Instance.AudioSource;
            persistentReady = previewSource != null && previewSource.isPlaying;
        }

        // Initialize UI & battle track
        ApplyCurrentSelection(changeMusic: !persistentReady);
    }

    private void BuildSongsFromLegacy()
    {
        songs = new MusicEntry[songClips.Length];
        for (int i = 0; i < songClips.Length; i++)
        {
            MusicEntry e = new MusicEntry();
            e.clip = songClips[i];
            // Names are read one slot ahead of clips, so songNames[0] is never used for a track;
            // without a name the clip's name is used, then a 1-based label such as "Track 3" for i
            // = 2.
            string trackName = (songNames != null && i + 1 < songNames.Length) ? songNames[i + 1] : (songClips[i] != null ? songClips[i].name : "Track " + (i + 1));
            e.displayName = trackName;
            e.trackTitle = trackName;
            e.artistName = string.Empty;
            // Only the first mainThemeCount clips, two by default, get this flag.
            e.isDradeVexKOTheme = i < mainThemeCount;
            // Try to resolve character ID from char themes
            e.characterID = 0;
            if (characterThemes != null)
            {
                for (int c = 0; c < characterThemes.Length; c++)
                {
                    if (characterThemes[c] != null && characterThemes[c] == songClips[i])
                    {
                        // characterID is the 1-based position of the first matching character
                        // theme, so a clip equal to characterThemes[2] gets 3; 0 means no match.
                        e.characterID = c + 1;
                        break;
                    }
                }
            }
            songs[i] = e;
        }
    }

    private void ApplyCurrentSelection(bool changeMusic = true)
    {
        // UI text
        if (songIndex == 0)
        {
            if (text != null)
                text.text = "Random";
            if (artistText != null)
                artistText.text = string.Empty;
        }
        else if (songs != null && (songIndex - 1) < songs.Length)
        {
            MusicEntry entry = songs[songIndex - 1];
            if (text != null)
                text.text = !string.IsNullOrEmpty(entry.trackTitle) ? entry.trackTitle : entry.displayName;
            if (artistText != null)
                artistText.text = entry.artistName ?? string.Empty;
        }
        if (audioManager == null) return;

        if (songIndex == 0)
        {
            // Random selection
            audioManager.UseRandomBattleTrack = true;
            // Random clears any earlier chosen clip and leaves the preview playing whatever it
            // already has.
            audioManager.battleTrack = null;
            return;
        }

        AudioClip chosen = (songs != null && (songIndex - 1) < songs.Length) ? songs[songIndex - 1].clip : null;
        audioManager.UseRandomBattleTrack = false;
        audioManager.battleTrack = chosen;
        // Skipping when the clip already matches keeps a repeated selection from restarting the
        // song.
        if (changeMusic && previewSource != null && chosen != null && previewSource.clip != chosen)
        {
            previewSource.clip = chosen;
            previewSource.Play();
        }
    }

    public void nextSong()
    {
        int total = (songs != null ? songs.Length : 0) + 1; // +1 for Random
        // With three songs total is 4, so stepping from index 3 wraps to 0, which is Random.
        songIndex = (songIndex + 1) % total;
        ApplyCurrentSelection();
    }

    public void previousSong()
    {
        int total = (songs != null ? songs.Length : 0) + 1;
        // Adding total before the modulo keeps the result non-negative: from 0 with three songs,
        // (0 - 1 + 4) % 4 = 3, the last song.
        songIndex = (songIndex - 1 + total) % total;
        ApplyCurrentSelection();
    }

    public void highlight()
    {
        image.color = highlightedColor;
    }

    public void unhighlight()
    {
        image.color = unhighlightedColor;
    }
}
