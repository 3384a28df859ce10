/// <summary>
/// The player character's four skills.
/// </summary>
public enum PCSkill
{
    CHARISMA,
    COMPETENCE,
    INSIGHT,
    LUCK
}
