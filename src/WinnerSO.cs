/*
 * Remembers the winning character and player number set by SetWinner and returns them. GetTheme
 * picks the AudioClip in themes at index character, which is 0 until SetWinner runs.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "WinnerSO", menuName = "Scriptable Objects/WinnerSO")]
public class WinnerSO : ScriptableObject
{
    //int for character and int for player id
    public AudioClip[] themes;
    int character;
    int player;
    public void SetWinner(int winnerCharacter, int winnerPlayer)
    {
        character = winnerCharacter;
        player = winnerPlayer;
    }
    public int getWinnerCharacter()
    {
        return character;
    }
    public int GetWinnerPlayer()
    {
        return player;
    }
    public AudioClip GetTheme()
    {
        return themes[character];
    }
}
