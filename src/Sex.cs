/// <summary>
/// Sex of a person. The data files write it as "M" or "F" and the code reads it under both
/// spellings (Sex.M in the sprite lookups, Sex.Male in the name lists), so M and F are the same
/// values as Male and Female.
/// </summary>
public enum Sex
{
    Male,
    Female,
    M = Male,
    F = Female
}
