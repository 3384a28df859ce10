/// <summary>
/// The game's difficulty, which sets starting cash; EASY is the only level.
/// </summary>
public enum DifficultyLevel
{
    EASY
}
