/// <summary>
/// Condition of an item, from the worst to the best. The values are 0..3 in this order:
/// ShopManager clamps changes to 0..3, QualityGeneratorService walks the values in order and the
/// restore cost counts the steps up to VERY_GOOD. EXCELLENT is the same top condition as VERY_GOOD
/// (the target of a positive quality change), not a fifth step.
/// </summary>
public enum Quality
{
    TERRIBLE,
    BAD,
    GOOD,
    VERY_GOOD,
    EXCELLENT = VERY_GOOD
}
