/// <summary>
/// Style of the sprites drawn on one slot of an NPC's body; each model shows a trait (see
/// NPCRenderer.GetNPCModel). NEUTRALE shows none and is the default.
/// </summary>
public enum NPCModel
{
    NEUTRALE,
    IMPAZIENTE,
    PROFESSIONALE,
    TRASANDATO,
    PREZIOSO,
    RIBELLE,
    STRAVAGANTE
}
