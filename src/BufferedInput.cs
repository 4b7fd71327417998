/// <summary>
/// Pairs an input action kind with an integer tick value.
/// </summary>
public struct BufferedInput {
    public InputActionType ActionType;
    public int Tick;
}
