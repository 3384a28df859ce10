/// <summary>
/// What a customer came for: to buy an item of the shop, to sell one, or a story character
/// (recurrent NPC) who comes for an encounter.
/// </summary>
public enum NPCType
{
    BUYER,
    SELLER,
    RECURRENT
}
