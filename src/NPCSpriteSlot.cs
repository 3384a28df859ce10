/// <summary>
/// The body slots of an NPC's appearance. NPC.ModelPositions and NPC.SpritePositions are indexed by
/// (int)slot, and NPCAsset reads them by number in this order (0 BODY ... 13 EARS), so the values
/// are fixed; NPCRenderer.TOTAL_SPRITE_SLOT is their count.
/// </summary>
public enum NPCSpriteSlot
{
    BODY = 0,
    HAIR = 1,
    HAT = 2,
    EYEBROWS = 3,
    EYES = 4,
    NOSE = 5,
    CHEEKS = 6,
    MOUTH = 7,
    NECK = 8,
    DRESS = 9,
    ARMS = 10,
    SHOES = 11,
    HANDS = 12,
    EARS = 13
}
