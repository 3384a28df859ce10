/// <summary>
/// The player's level, worked out from fame points (PCLevelMethods.GetLevel). The levels are
/// numbered 1 to 9 with no gaps: the generators scale with (int)level - 1, the next level is
/// (int)level + 1, and levels are compared with &lt; and &gt;.
/// </summary>
public enum PCLevel
{
    NOVICE = 1,
    BEGINNER,
    APPRENTICE,
    RECEPTIONIST,
    BUYER_LEV1,
    BUYER_LEV2,
    BUYER_LEV3,
    BUYER_LEV4,
    GRANDMASTER
}
