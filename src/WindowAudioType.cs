/// <summary>
/// The sound a start-of-day window plays.
/// </summary>
public enum WindowAudioType
{
    POSITIVE_EVENT,
    NEGATIVE_EVENT,
    TASK_COMPLETED
}
