using UnityEngine;

public static class DifficultyLevelMethods
{
    /// <summary>
    /// Cash the game starts with for the difficulty (Game.InitializeCash doubles it).
    /// </summary>
    public static int getStartingMoney(DifficultyLevel difficultyLevel)
    {
        switch (difficultyLevel)
        {
            case DifficultyLevel.EASY:
                return 1000;
            default:
                throw new UnityException("DifficultyLevel " + difficultyLevel + " has no starting money");
        }
    }
}
