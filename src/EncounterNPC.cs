/// <summary>
/// The story characters who come to the shop for encounters (Encounter.csv names them as text).
/// </summary>
public enum EncounterNPC
{
    MAFIA_GUY,
    MAFIA_BOSS,
    MEXICAN_GUY,
    POLICEMAN,
    SPECIAL_AGENT,
    RANDAL,
    MRSUCCESS
}
