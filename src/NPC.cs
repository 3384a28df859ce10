using System;
using UnityEngine;

/// <summary>
/// A customer, an auction bidder or a story character, as saved in the Game with the day's queue.
/// Type says whether it comes to buy, to sell or (RECURRENT) to tell its story. Its traits:
/// Greed and Competence from -3 to 3, Impatient and Collector. Item is the item it sells or wants
/// to buy (a buyer's InventoryId names the shop's inventory entry), EstimatedPrice is what it
/// believes the item is worth and FinalPrice the price it aims at. ModelPositions and
/// SpritePositions hold the model and the sprite index of each NPCSpriteSlot (NPCRenderer fills
/// them); EncounterNPC names the story character of a RECURRENT NPC.
/// </summary>
[Serializable]
public class NPC
{
    [SerializeField]    private Generality generality = null;
    [SerializeField]    private NPCType type;
    [SerializeField]    private EncounterNPC encounterNPC;
    [SerializeField]    private int greed = 0;
    [SerializeField]    private int competence = 0;
    [SerializeField]    private bool impatient = false;
    [SerializeField]    private bool collector = false;
    [SerializeField]    private Item item = null;
    [SerializeField]    private string inventoryId = null;
    [SerializeField]    private int estimatedPrice = 0;
    [SerializeField]    private int finalPrice = 0;
    [SerializeField]    private NPCModel[] modelPositions = new NPCModel[NPCRenderer.TOTAL_SPRITE_SLOT];
    [SerializeField]    private int[] spritePositions = new int[NPCRenderer.TOTAL_SPRITE_SLOT];

    public Generality Generality { get => generality; set => generality = value; }
    public NPCType Type { get => type; set => type = value; }
    public EncounterNPC EncounterNPC { get => encounterNPC; set => encounterNPC = value; }
    public int Greed { get => greed; set => greed = value; }
    public int Competence { get => competence; set => competence = value; }
    public bool Impatient { get => impatient; set => impatient = value; }
    public bool Collector { get => collector; set => collector = value; }
    public Item Item { get => item; set => item = value; }
    public string InventoryId { get => inventoryId; set => inventoryId = value; }
    public int EstimatedPrice { get => estimatedPrice; set => estimatedPrice = value; }
    public int FinalPrice { get => finalPrice; set => finalPrice = value; }
    public NPCModel[] ModelPositions { get => modelPositions; }
    public int[] SpritePositions { get => spritePositions; }

    /// <summary>
    /// A buyer wants an item of the shop; a seller brings one. A story character is neither.
    /// </summary>
    public bool isBuyer { get => type == NPCType.BUYER; }
    public bool isSeller { get => type == NPCType.SELLER; }

    /// <summary>
    /// The yes/no traits, as the scanner shows them.
    /// </summary>
    public bool GetNPCSkillBool(NPCSkill npcSkill)
    {
        switch (npcSkill)
        {
            case NPCSkill.IMPATIENCE:
                return impatient;
            case NPCSkill.COLLECTOR:
                return collector;
            default:
                throw new UnityException("GetNPCSkillBool - NPCSkill " + npcSkill + " is not a yes/no trait");
        }
    }

    /// <summary>
    /// The traits with a value from -3 to 3, as the scanner's sliders show them.
    /// </summary>
    public int GetNPCSkillInt(NPCSkill npcSkill)
    {
        switch (npcSkill)
        {
            case NPCSkill.GREED:
                return greed;
            case NPCSkill.COMPETENCE:
                return competence;
            default:
                throw new UnityException("GetNPCSkillInt - NPCSkill " + npcSkill + " is not a valued trait");
        }
    }
}
