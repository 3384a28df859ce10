/// <summary>
/// Rarity of base items, contexts, personalities and finished items, from the most common to the
/// rarest. The order matters: items are compared with &lt; and &gt;, RarityGeneratorService walks
/// the values in this order, and an item's final rarity is the highest of its parts. ETERNITY comes
/// last and is never drawn by the generators (it only comes from fixed data).
/// </summary>
public enum Rarity
{
    COMMON,
    UNCOMMON,
    RARE,
    EPIC,
    LEGENDARY,
    MYTHIC,
    ETERNITY
}
