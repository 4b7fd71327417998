/*
 * Stores an Info record for each of two players. Awake stamps player numbers 1 and 2, and
 * SetCharacterID writes both character IDs and sets each playerColor to 1.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "CharacterSO", menuName = "Scriptable Objects/CharacterSO")]
public class CharacterSO : ScriptableObject
{
    public Info p1Info;
    public Info p2Info;

    void Awake()
    {
        p1Info.player = 1;
        p2Info.player = 2;
    }

    public void SetCharacterID(int charaID1, int charaID2)
    {
        p1Info.characterID = charaID1;
        p2Info.characterID = charaID2;
        p1Info.playerColor = 1;
        p2Info.playerColor = 1;
    }
}
