/// <summary>
/// The part of the day a saved game is in, so loading resumes there. NULL is a new game that has
/// not started its first day.
/// </summary>
public enum GamePhase
{
    NULL,
    StartDay,
    MainGame,
    EndDay
}
