using UnityEngine.InputSystem;

/// <summary>
/// One joined player, kept by PlayerConfigurationManager.
/// </summary>
public class PlayerConfiguration
{
    public PlayerConfiguration(PlayerInput pi)
    {
        Input = pi;
    }

    public PlayerInput Input { get; private set; }
}
