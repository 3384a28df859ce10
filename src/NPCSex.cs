/// <summary>
/// The sex an NPC's appearance is drawn for. It is compared with Generality.Sex, so it names a
/// Sex value.
/// </summary>
public static class NPCSex
{
    public const Sex MAN = Sex.M;
}
