/// <summary>
/// The traits of a customer that the scanner can reveal.
/// </summary>
public enum NPCSkill
{
    GREED,
    COMPETENCE,
    IMPATIENCE,
    COLLECTOR
}
