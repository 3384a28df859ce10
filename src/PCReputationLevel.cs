/// <summary>
/// Reputation thresholds of the reputation achievements. Their values are those of the matching
/// PCReputation levels, because the achievement check compares them with the player's
/// (int)ReputationLevel.
/// </summary>
public enum PCReputationLevel
{
    HONEST = (int)PCReputation.HONEST,
    PROFESSIONAL = (int)PCReputation.RESPECTABLE
}
