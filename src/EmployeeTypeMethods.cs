/*
 * Extension and helper methods map EmployeeType values to names, a related player skill, an active
 * flag and portrait sprites. getEmployeeType turns a string into an enum value and throws when it
 * can't. The skill-text helpers both go through GetRelativePCSkill, which maps only four types.
 * Portraits are fetched from AssetBundleManager by a sheet name built from the type and the level.
 */
using System;
using UnityEngine;

public static class EmployeeTypeMethods
{
    public static int EXPERT_QUICK_ESTIMATE_COMPETENCE = 8;
    public static float EXPERT_QUICK_ESTIMATE_RECOGNIZE_FAKE_PERCENTAGE = 0.6f;

    public static EmployeeType getEmployeeType(string classString)
    {
        // Enum.Parse here is case-sensitive, so "clerk" fails for CLERK, while a numeric string
        // such as "3" is accepted as an underlying value.
        try
        {
            if (!String.IsNullOrEmpty(classString))
            {
                return (EmployeeType)Enum.Parse(typeof(EmployeeType), classString);
            }
        }
        catch (Exception e)
        {
            Debug.LogError("Cannot parse EmployeeClass " + e.Message);
        }

        // Reached both for null or empty input and after a caught parse exception, so every
        // failure ends in the UnityException below; a parse failure is logged twice.
        Debug.LogError("Cannot parse EmployeeClass " + classString);
        throw new UnityException("Cannot parse EmployeeClass " + classString);
    }

    public static string getDescription(this EmployeeType employeeClass)
    {
        return TextManager.GetEmployeeName(employeeClass);
    }

    public static string GetRelativeSkill(this EmployeeType employeeClass)
    {
        // Throws through GetRelativePCSkill for any type outside its four mapped cases, for
        // example EXPERT.
        return GetRelativePCSkill(employeeClass).getDescription();
    }

    public static string GetRelativeSkillLocalized(this EmployeeType employeeClass)
    {
        return GetRelativePCSkill(employeeClass).getLocalizedDescription();
    }

    public static PCSkill GetRelativePCSkill(this EmployeeType employeeClass)
    {
        // Only CLERK, LUCK, ANALYST and PROFILER have a skill; every other value, including the
        // four active types, throws.
        switch (employeeClass)
        {
            case EmployeeType.CLERK:
                return PCSkill.CHARISMA;
            case EmployeeType.LUCK:
                return PCSkill.LUCK;
            case EmployeeType.ANALYST:
                return PCSkill.COMPETENCE;
            case EmployeeType.PROFILER:
                return PCSkill.INSIGHT;
            default:
                throw new UnityException("Errore GetRelativePCSkill - valore employeeClass " + employeeClass + " non valido");
        }
    }

    public static bool IsEmployeeActive(this EmployeeType type)
    {
        return type == EmployeeType.EXPERT || type == EmployeeType.RESTORER || type == EmployeeType.BRAINWASHER || type == EmployeeType.FORGER;
    }

    public static Sprite GetEmployeePortrait(EmployeeType type, int level, bool isWideImage)
    {
        // Example: ANALYST at level 2 with isWideImage false loads sheet "Analyst2" and returns
        // its sprite at index 1.
        var spriteSheetIndex = isWideImage == true ? 0 : 1;
        switch (type)
        {
            case EmployeeType.ANALYST:
                return AssetBundleManager.Instance.GetEmployeeSpritesheet("Analyst" + level.ToString())[spriteSheetIndex];
            case EmployeeType.CLERK:
                return AssetBundleManager.Instance.GetEmployeeSpritesheet("Clerk" + level.ToString())[spriteSheetIndex];
            case EmployeeType.EXPERT:
                return AssetBundleManager.Instance.GetEmployeeSpritesheet("Expert" + level.ToString())[spriteSheetIndex];
            case EmployeeType.LUCK:
                return AssetBundleManager.Instance.GetEmployeeSpritesheet("LuckyGuy" + level.ToString())[spriteSheetIndex];
            case EmployeeType.PROFILER:
                return AssetBundleManager.Instance.GetEmployeeSpritesheet("Profiler" + level.ToString())[spriteSheetIndex];
            case EmployeeType.RESTORER:
                return AssetBundleManager.Instance.GetEmployeeSpritesheet("Restorer" + level.ToString())[spriteSheetIndex];
            case EmployeeType.BRAINWASHER:
                return AssetBundleManager.Instance.GetEmployeeSpritesheet("Brainwasher" + level.ToString())[spriteSheetIndex];
            case EmployeeType.FORGER:
                return AssetBundleManager.Instance.GetEmployeeSpritesheet("Forger" + level.ToString())[spriteSheetIndex];
        }
        // Types outside the eight cases give null instead of throwing, so callers must handle a
        // missing portrait.
        return null;
    }
}
