/// <summary>
/// Serializable record of a player index, character ID and color index.
/// </summary>
[System.Serializable]
public struct Info {
    public int player;
    public int characterID;
    public int playerColor;
}
