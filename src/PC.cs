using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player character as saved in the Game: the nickname and the four skills. The skills range
/// from MINIMUM_SKILL_VALUE to MAXIMUM_SKILL_VALUE; PCManager changes them and prices each step.
/// </summary>
[Serializable]
public class PC
{
    public const int MINIMUM_SKILL_VALUE = 0;
    public const int MAXIMUM_SKILL_VALUE = 10;

    [SerializeField]    private string nickname = null;
    [SerializeField]    private int charisma = 0;
    [SerializeField]    private int competence = 0;
    [SerializeField]    private int insight = 0;
    [SerializeField]    private int luck = 0;

    public string Nickname { get => nickname; set => nickname = value; }
    public int Charisma { get => charisma; set => charisma = value; }
    public int Competence { get => competence; set => competence = value; }
    public int Insight { get => insight; set => insight = value; }
    public int Luck { get => luck; set => luck = value; }

    /// <summary>
    /// The four skills added up; with the shop's fame points it gives the fame that sets the level.
    /// </summary>
    public int SumOfCharacteristics
    {
        get { return charisma + competence + insight + luck; }
    }

    public int GetPCSkillValue(PCSkill pcSkill)
    {
        switch (pcSkill)
        {
            case PCSkill.CHARISMA:
                return charisma;
            case PCSkill.COMPETENCE:
                return competence;
            case PCSkill.INSIGHT:
                return insight;
            case PCSkill.LUCK:
                return luck;
            default:
                throw new UnityException("GetPCSkillValue - PCSkill " + pcSkill + " not handled");
        }
    }

    public void SetPCSkillValue(PCSkill pcSkill, int value)
    {
        switch (pcSkill)
        {
            case PCSkill.CHARISMA:
                charisma = value;
                break;
            case PCSkill.COMPETENCE:
                competence = value;
                break;
            case PCSkill.INSIGHT:
                insight = value;
                break;
            case PCSkill.LUCK:
                luck = value;
                break;
            default:
                throw new UnityException("SetPCSkillValue - PCSkill " + pcSkill + " not handled");
        }
    }

    /// <summary>
    /// True when at least one skill can rise by value without passing MAXIMUM_SKILL_VALUE.
    /// </summary>
    public bool IsRandomSkillIncreasable(int value)
    {
        return GetIncreasablePCSkillList(value).Count > 0;
    }

    /// <summary>
    /// A random skill among those that can rise by value. When none can, the lowest skill is
    /// returned, the one with the most room left.
    /// </summary>
    public PCSkill GetRandomIncreasablePCSKill(int value)
    {
        List<PCSkill> increasableSkillList = GetIncreasablePCSkillList(value);
        if (increasableSkillList.Count > 0)
        {
            return increasableSkillList[Utils.getRandomIndexForList(increasableSkillList.Count)];
        }

        PCSkill lowestSkill = PCSkill.CHARISMA;
        foreach (PCSkill pcSkill in AllPCSkills())
        {
            if (GetPCSkillValue(pcSkill) < GetPCSkillValue(lowestSkill))
            {
                lowestSkill = pcSkill;
            }
        }
        return lowestSkill;
    }

    /// <summary>
    /// A random skill among those that can drop by value without going under MINIMUM_SKILL_VALUE.
    /// When none can, the highest skill is returned, the one with the most to lose.
    /// </summary>
    public PCSkill GetRandomDecreasablePCSKill(int value)
    {
        List<PCSkill> decreasableSkillList = new List<PCSkill>();
        foreach (PCSkill pcSkill in AllPCSkills())
        {
            if (GetPCSkillValue(pcSkill) - value >= MINIMUM_SKILL_VALUE)
            {
                decreasableSkillList.Add(pcSkill);
            }
        }
        if (decreasableSkillList.Count > 0)
        {
            return decreasableSkillList[Utils.getRandomIndexForList(decreasableSkillList.Count)];
        }

        PCSkill highestSkill = PCSkill.CHARISMA;
        foreach (PCSkill pcSkill in AllPCSkills())
        {
            if (GetPCSkillValue(pcSkill) > GetPCSkillValue(highestSkill))
            {
                highestSkill = pcSkill;
            }
        }
        return highestSkill;
    }

    private List<PCSkill> GetIncreasablePCSkillList(int value)
    {
        List<PCSkill> increasableSkillList = new List<PCSkill>();
        foreach (PCSkill pcSkill in AllPCSkills())
        {
            if (GetPCSkillValue(pcSkill) + value <= MAXIMUM_SKILL_VALUE)
            {
                increasableSkillList.Add(pcSkill);
            }
        }
        return increasableSkillList;
    }

    private static PCSkill[] AllPCSkills()
    {
        return new PCSkill[] { PCSkill.CHARISMA, PCSkill.COMPETENCE, PCSkill.INSIGHT, PCSkill.LUCK };
    }

    public override string ToString()
    {
        return string.Format("[PC: Nickname={0}, Charisma={1}, Competence={2}, Insight={3}, Luck={4}]",
            nickname, charisma, competence, insight, luck);
    }
}
