/// <summary>
/// The player's reputation level, from the worst to the best. Encounter conditions compare levels
/// with &lt; and &gt; (REPUTATION_MIN, REPUTATION_MAX) and name them as text, so the order and the
/// names matter.
/// </summary>
public enum PCReputation
{
    CRIMINAL,
    DISHONEST,
    HONEST,
    RESPECTABLE
}
