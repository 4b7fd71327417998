/*
 * Persists across scenes as a single audio manager that chooses music for each loaded scene and
 * keeps four volume levels (master, sfx, music, voice) saved in PlayerPrefs. On each scene load it
 * silences listed scenes, stops menu music on a winner screen, starts a fresh battle theme in
 * battle scenes, and otherwise makes sure looping menu music is playing. The volume setters clamp,
 * save and then push the new levels onto every AudioSource found by tag, plus the announcer and
 * the persistent menu music. Each effective volume is a category level times masterVolume; battle
 * music is also scaled by battleMusicVolumeScale.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;
using System.Linq;
using UnityEngine.SceneManagement;

public class newSoundManager : MonoBehaviour
{
	public AudioClip battleTrack;
	[SerializeField] string[] battle_scene_names;
	[SerializeField] string[] silent_scene_names;
	[SerializeField] GameObject battleThemePrefab;
	[SerializeField] AudioSource anouncerAudio;
	/// <summary>
	/// When true, battle scenes draw a track through PickRandomBattleTrack; when false they always
	/// play battleTrack.
	/// </summary>
	public bool UseRandomBattleTrack { get; set; } = false;
	
	/// <summary>
	/// Stays null until SetAvailableSongs is called. A null or empty array makes random selection
	/// fall back to battleTrack.
	/// </summary>
	private MusicEntry[] availableSongs;
	
	public void SetAvailableSongs(MusicEntry[] songs)
	{
		availableSongs = songs;
	}
	
	[Tooltip("The main theme used for all menu screens. Assign Main Theme - DradeVex KO Theme - TelleDor Knockout - Jordan Vale.")]
	[SerializeField] AudioClip menuTheme;

	[SerializeField] public float masterVolume = 1f;
	[SerializeField] public float sfxVolume = 0.25f;
	[SerializeField] public float musicVolume = 1f;
	[SerializeField] public float voiceVolume = 1f;
	/// <summary>
	/// Applied to new battle themes and to every object tagged Music Source in ApplyVolumes. The
	/// persistent menu music gets musicVolume times masterVolume without it.
	/// </summary>
	[SerializeField] float battleMusicVolumeScale = 0.5f;
	/// <summary>
	/// PlayerPrefs keys for the four saved levels. LoadSavedVolumes and SaveVolumes must use the
	/// same keys for settings to survive restarts.
	/// </summary>
	private const string PrefMasterVolume = "Audio.MasterVolume";
	private const string PrefSfxVolume = "Audio.SfxVolume";
	private const string PrefMusicVolume = "Audio.MusicVolume";
	private const string PrefVoiceVolume = "Audio.VoiceVolume";
	
	public AudioClip MenuTheme => menuTheme;
    

		private static newSoundManager _instance;
	public static newSoundManager Instance { get { return _instance; } }
	private void Awake()
	{
		
		// A copy that arrives with a later scene destroys itself, so the first instance keeps its
		// scene-load subscription and its loaded volumes.
		if (_instance != null)
		{
			Destroy(gameObject);
		}
		else
		{
			_instance = this;
			DontDestroyOnLoad(this.gameObject);
			SceneManager.sceneLoaded += onSceneLoaded;
			// Saved values replace the Inspector values before the announcer volume is derived
			// from them.
			LoadSavedVolumes();
			if (anouncerAudio != null)
			{
				anouncerAudio.volume = voiceVolume * masterVolume;
			}
		}
	}
	private void OnDestroy()
	{
		SceneManager.sceneLoaded -= onSceneLoaded;
		// Clears the static reference only if it points here, so destroying a duplicate leaves the
		// real instance registered.
		if (_instance == this)
		{
			_instance = null;
		}
	}
	private void onSceneLoaded(Scene scene, LoadSceneMode mode)
	{
		
		print(scene.name);
		
		// Checks run in order: a silent scene takes precedence over a winner screen, which takes
		// precedence over battle detection.
		bool isSilent = silent_scene_names != null && System.Array.IndexOf(silent_scene_names, scene.name) >= 0;
		// A GetWinner component anywhere in the loaded scene, even an inactive one, marks the
		// scene as a winner screen.
		bool isWinnerScreen = FindFirstObjectByType<GetWinner>(FindObjectsInactive.Include) != null;
		
		if (isSilent)
		{
            // Menu music is only stopped here, not destroyed, so EnsureMenuMusic can restart it in
            // a later non-battle scene.
            if (PersistentMenuMusic.Instance != null && PersistentMenuMusic.Instance.AudioSource != null)
            {
                PersistentMenuMusic.Instance.AudioSource.Stop();
            }


			var sources = GameObject.FindGameObjectsWithTag("Music Source");
			foreach (GameObject source in sources)
			{
				Destroy(source);
			}
			return;
		}
		
		if (isWinnerScreen)
		{
			StopAndDestroyPersistentMenuMusic();
			return;
		}
		
		if (battle_scene_names.Contains(scene.name))
		{
			// The tagged list is taken before the new theme is instantiated, so the new theme is
			// not among the sources destroyed.
			var sources = GameObject.FindGameObjectsWithTag("Music Source");
			foreach (GameObject source in sources)
			{
				Destroy(source);
			}
			
			AudioClip selectedTrack = UseRandomBattleTrack ? PickRandomBattleTrack() : battleTrack;
			GameObject newBattleTheme = Instantiate(battleThemePrefab);
			print("created new battle theme");
			AudioSource audioSource = newBattleTheme.GetComponent<AudioSource>();
			audioSource.resource = selectedTrack;
			// Example: musicVolume 1, masterVolume 0.8 and the default scale 0.5 make the theme
			// play at 0.4.
			audioSource.volume = musicVolume * masterVolume  * battleMusicVolumeScale;
			audioSource.Play();
			
			// Sfx and voice levels are applied 0.1 seconds after the load, to whichever sources
			// carry those tags at that moment.
			StartCoroutine(HandleSfxDelayed());
		}
		else
		{
			EnsureMenuMusic();
		}
	}
	
	/// <summary>
	/// Stopping first silences the music immediately, because Destroy only takes effect at the end
	/// of the frame.
	/// </summary>
	private void StopAndDestroyPersistentMenuMusic()
	{
		if (PersistentMenuMusic.Instance != null)
		{
			if (PersistentMenuMusic.Instance.AudioSource != null)
			{
				PersistentMenuMusic.Instance.AudioSource.Stop();
			}
			Destroy(PersistentMenuMusic.Instance.gameObject);
		}
	}
	
	private void EnsureMenuMusic()
	{
		// Without an assigned menu theme, no menu music object is created.
		if (menuTheme == null)
			return;

		// Menu music that is already playing is left alone, so it carries on uninterrupted across
		// menu scenes.
		if (PersistentMenuMusic.Instance != null &&
		    PersistentMenuMusic.Instance.AudioSource != null &&
		    PersistentMenuMusic.Instance.AudioSource.isPlaying)
			return;

		if (PersistentMenuMusic.Instance == null)
		{
			// Builds a looping source with playOnAwake off, so it starts only through the Play
			// call below.
			GameObject menuMusicObj = new GameObject("PersistentMenuMusic");
			AudioSource source = menuMusicObj.AddComponent<AudioSource>();
			source.loop = true;
			source.playOnAwake = false;
			menuMusicObj.AddComponent<PersistentMenuMusic>();
		}

		// The null-conditional read leaves effectiveSource null if no PersistentMenuMusic instance
		// is registered, and then nothing plays.
		AudioSource effectiveSource = PersistentMenuMusic.Instance?.AudioSource;
		if (effectiveSource != null && !effectiveSource.isPlaying)
		{
			// An existing clip is kept; menuTheme is only placed into an empty source.
			if (effectiveSource.clip == null)
			{
				effectiveSource.clip = menuTheme;
			}
			effectiveSource.volume = musicVolume * masterVolume;
			effectiveSource.Play();
		}
	}
	
	private AudioClip PickRandomBattleTrack()
	{
		if (availableSongs == null || availableSongs.Length == 0)
		{
			return battleTrack;
		}
		
		// Without a PlayerConfigurationManager, both IDs default to 0. Entries with characterID 0
		// never match, so only entries carrying the KO-theme flag can enter the pool.
		int p1Character = PlayerConfigurationManager.Instance != null 
			? PlayerConfigurationManager.Instance.P1CharacterID : 0;
		int p2Character = PlayerConfigurationManager.Instance != null 
			? PlayerConfigurationManager.Instance.P2CharacterID : 0;
		
		System.Collections.Generic.List<AudioClip> trackPool = new System.Collections.Generic.List<AudioClip>();
		// Example: P1 ID 2 and P2 ID 5, with entries for the KO theme and for characters 2, 5 and
		// 7, give a pool of three clips. Entry 7 is skipped, as is any null entry or null clip.
		foreach (MusicEntry entry in availableSongs)
		{
			if (entry == null || entry.clip == null) continue;
			
			if (entry.isDradeVexKOTheme)
			{
				trackPool.Add(entry.clip);
			}
			else if (entry.characterID != 0 && entry.characterID == p1Character)
			{
				trackPool.Add(entry.clip);
			}
			else if (entry.characterID != 0 && entry.characterID == p2Character && p2Character != p1Character)
			{
				trackPool.Add(entry.clip);
			}
		}
		
		if (trackPool.Count == 0)
		{
			return battleTrack;
		}
		
		// Random.Range with int arguments excludes the upper bound, so the index stays in range
		// and each pooled clip is equally likely.
		return trackPool[Random.Range(0, trackPool.Count)];
	}
	
	IEnumerator HandleSfxDelayed()
	{
		yield return new WaitForSeconds(0.1f);
		handleSfx();
	}
	private void handleSfx()
	{
		// Sets tagged Sfx Sources to sfxVolume times masterVolume and Voice Sources to voiceVolume
		// times masterVolume; music levels are not touched here.
		var sfxSources = GameObject.FindGameObjectsWithTag("Sfx Source");;

		foreach (GameObject sfxSource in sfxSources)
		{
			AudioSource source = sfxSource.GetComponent<AudioSource>();
			source.volume = sfxVolume * masterVolume;
		}
		var voiceSources = GameObject.FindGameObjectsWithTag("Voice Source");

		foreach (GameObject voiceSource in voiceSources)
		{
			AudioSource source = voiceSource.GetComponent<AudioSource>();
			if (source != null)
			{
				source.volume = voiceVolume * masterVolume;
			}
		}

		if (anouncerAudio != null)
		{
			anouncerAudio.volume = voiceVolume * masterVolume;
		}
	}
	public void setMasterVolume(float new_Volume)
	{
		// Each setter clamps its value to 0–1 (for example, 1.3 becomes 1), then saves it and
		// applies it at once.
		masterVolume = Mathf.Clamp01(new_Volume);
		SaveVolumes();
		ApplyVolumes();
	}
	public void setSfxVolume(float new_Volume)
	{
		sfxVolume = Mathf.Clamp01(new_Volume);
		SaveVolumes();
		ApplyVolumes();
	}
	public void setMusicVolume(float new_Volume)
	{
		musicVolume = Mathf.Clamp01(new_Volume);
		SaveVolumes();
		ApplyVolumes();
	}
	public void setVoiceVolume(float new_Volume)
	{
		voiceVolume = Mathf.Clamp01(new_Volume);
		SaveVolumes();
		ApplyVolumes();
	}

	public void ApplyVolumes()
	{
		// Every Music Source gets the battle scale; for example, music 0.6 and master 1 give 0.3.
		var musicSources = GameObject.FindGameObjectsWithTag("Music Source");
		foreach (GameObject musicSource in musicSources)
		{
			AudioSource source = musicSource.GetComponent<AudioSource>();
			if (source != null)
			{
				source.volume = musicVolume * masterVolume * battleMusicVolumeScale;
			}
		}

		var sfxSources = GameObject.FindGameObjectsWithTag("Sfx Source");
		foreach (GameObject sfxSource in sfxSources)
		{
			AudioSource source = sfxSource.GetComponent<AudioSource>();
			if (source != null)
			{
				source.volume = sfxVolume * masterVolume;
			}
		}

		var voiceSources = GameObject.FindGameObjectsWithTag("Voice Source");
		foreach (GameObject voiceSource in voiceSources)
		{
			AudioSource source = voiceSource.GetComponent<AudioSource>();
			if (source != null)
			{
				source.volume = voiceVolume * masterVolume;
			}
		}

		if (anouncerAudio != null)
		{
			anouncerAudio.volume = voiceVolume * masterVolume;
		}

		if (PersistentMenuMusic.Instance != null && PersistentMenuMusic.Instance.AudioSource != null)
		{
			PersistentMenuMusic.Instance.AudioSource.volume = musicVolume * masterVolume;
		}
	}

	private void LoadSavedVolumes()
	{

		// Each stored value defaults to the current field, so a level that was never saved keeps
		// its Inspector value; loaded values are clamped to 0–1.
		masterVolume = Mathf.Clamp01(PlayerPrefs.GetFloat(PrefMasterVolume, masterVolume));
		sfxVolume = Mathf.Clamp01(PlayerPrefs.GetFloat(PrefSfxVolume, sfxVolume));
		musicVolume = Mathf.Clamp01(PlayerPrefs.GetFloat(PrefMusicVolume, musicVolume));
		voiceVolume = Mathf.Clamp01(PlayerPrefs.GetFloat(PrefVoiceVolume, voiceVolume));
	}

	private void SaveVolumes()
	{
		PlayerPrefs.SetFloat(PrefMasterVolume, masterVolume);
		PlayerPrefs.SetFloat(PrefSfxVolume, sfxVolume);
		PlayerPrefs.SetFloat(PrefMusicVolume, musicVolume);
		PlayerPrefs.SetFloat(PrefVoiceVolume, voiceVolume);
		// Save writes the preferences to disk right away instead of waiting for the application to
		// quit.
		PlayerPrefs.Save();
	}
	
}
