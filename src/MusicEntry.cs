using System;
using UnityEngine;

/// <summary>
/// One selectable battle song: songSelector shows it, newSoundManager may pick it for a random battle
/// track (KO themes always, a character's theme when that character fights).
/// </summary>
[Serializable]
public class MusicEntry
{
    public AudioClip clip;
    public string displayName;
    public string trackTitle;
    public string artistName;
    public bool isDradeVexKOTheme;
    [Tooltip("1-based character ID whose theme this is; 0 for none.")]
    public int characterID;
}
