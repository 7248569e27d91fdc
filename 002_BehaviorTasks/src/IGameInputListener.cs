/// <summary>
/// Receives player 0 input from GameInput each frame, newest listener first.
/// </summary>
public interface IGameInputListener
{
    /// <summary>
    /// Returning true consumes the input, so listeners added earlier do not get it this frame.
    /// </summary>
    bool OnInputUpdate(Rewired.Player player);
}
