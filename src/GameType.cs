/// <summary>
/// The game modes; in Checkpoints the lower record wins and the timer rises.
/// </summary>
public enum GameType
{
    LimitedFuel,
    CollectedItem,
    Checkpoints
}
