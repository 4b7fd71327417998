using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the winning character and player label, plays that character's theme, then the winning
/// player's announcer line.
/// </summary>
public class GetWinner : MonoBehaviour
{
    [SerializeField] private Sprite[] renders;
    [SerializeField] private Sprite player1Text, player2Text;
    [SerializeField] private GameObject winnerRender, winnerText;
    [SerializeField] private AudioSource ThemePlayer;
    [SerializeField] private anouncerLinePlayer player1LinePlayer;
    [SerializeField] private anouncerLinePlayer player2LinePlayer;
    public WinnerSO WinnerSo;
    private int charID;
    private int playerID;
    private Sprite characterToRender;
    private Sprite playerTextToRender;

    void Awake() {
        // stop the persistent menu music before playing winner theme
        if (PersistentMenuMusic.Instance != null &&
            PersistentMenuMusic.Instance.AudioSource != null)
        {
            PersistentMenuMusic.Instance.AudioSource.Stop();
        }

        charID = WinnerSo.getWinnerCharacter();
        playerID = WinnerSo.GetWinnerPlayer();

        // A character ID of 0 falls back to character 2 for player 1.
        if (WinnerSo.getWinnerCharacter() == 0) {
            charID = 2;
            playerID = 1;
        }
    }

    void Start() {
        // Awake already stopped the menu music; this also stops other tagged music sources.
        StopBackgroundMusic();
        SelectedCharacter(charID);
        WinnerPlayer(playerID);

        winnerRender.GetComponent<Image>().sprite = characterToRender;
        winnerText.GetComponent<Image>().sprite = playerTextToRender;
    }

    private void SelectedCharacter(int charID) {
        // renders and WinnerSo.themes are indexed directly by character ID, so each needs at least
        // charID + 1 entries.
        characterToRender = renders[charID];

        //Fetching the winner theme from winnerSO and playing it
        ThemePlayer.clip = WinnerSo.themes[charID];
        ThemePlayer.Play();
    }

    /// <summary>
    /// Stops all music and audio sources except the winner theme player
    /// </summary>
    private void StopBackgroundMusic()
    {
        // stop the persistent menu singleton's music only
        if (PersistentMenuMusic.Instance != null &&
            PersistentMenuMusic.Instance.AudioSource != null)
        {
            PersistentMenuMusic.Instance.AudioSource.Stop();
        }

        // stop any other "Music Source" tagged game objects (but skip our ThemePlayer)
        var musicSources = GameObject.FindGameObjectsWithTag("Music Source");
        foreach (var go in musicSources)
        {
            if (go == null) continue;
            // skip the object that holds our winner theme
            if (ThemePlayer != null && go == ThemePlayer.gameObject) continue;

            var src = go.GetComponent<AudioSource>();
            if (src != null)
                src.Stop();
        }

        // don't stop ThemePlayer here—it's about to play the winner theme
    }

    private void WinnerPlayer(int playerID) {
        // Other IDs leave playerTextToRender null, so the label image gets no sprite.
        if (playerID == 1) {
            playerTextToRender = player1Text;
        }else if (playerID == 2)
        {
            playerTextToRender = player2Text;
        }
        StartCoroutine(anounceWinner());
    }

    private IEnumerator anounceWinner()
    {
        // The announcer line starts 0.1 s after Start, once the winner theme is playing.
        yield return new WaitForSeconds(0.1f);
        if (playerID == 1) {
            player1LinePlayer.playLine();
        }else if (playerID == 2)
        {
            player2LinePlayer.playLine();
        }
    }
    
}
