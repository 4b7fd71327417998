/// <summary>
/// The two input actions a player can issue: attack and block.
/// </summary>
public enum InputActionType
{
    Attack,
    Block
}
