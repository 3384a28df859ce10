using System;
using UnityEngine;

public static class PositionMethods
{
    /// <summary>
    /// Parses the exact enum name as written in BaseShop.csv; null, empty or unknown text is logged
    /// and throws.
    /// </summary>
    public static Position getPosition(string positionString)
    {
        try
        {
            if (!string.IsNullOrEmpty(positionString))
            {
                return (Position)Enum.Parse(typeof(Position), positionString.Trim());
            }
        }
        catch (Exception e)
        {
            Debug.LogError("Cannot parse Position " + e.Message);
        }

        throw new UnityException("Cannot parse Position " + positionString);
    }
}
