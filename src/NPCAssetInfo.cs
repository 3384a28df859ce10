using System;
using System.Collections.Generic;
using UnityEngine;
using Localization;

/// <summary>
/// One entry of the day's customer queue (or one auction lot), as saved in the Game: the NPC with
/// what the player knows about it and how it looks. The player's side is worked out when the entry
/// is made: the estimate of the NPC's item and whether the player sees it is a fake
/// (AssignItemParametersForPlayer), and, for a customer who comes into the shop, which of its four
/// traits the player's insight lets the scanner show. The look (ScaleX, ScaleY, SkinColor) is drawn
/// by NPCAsset on the first render and kept here, so a reloaded customer looks the same. Id tells
/// the entries apart in the queue.
/// </summary>
[Serializable]
public class NPCAssetInfo
{
    private const string SELLER_STARTING_SPEECH_KEY = "npcStartingSpeechSeller";
    private const string BUYER_STARTING_SPEECH_KEY = "npcStartingSpeechBuyer";

    /// <summary>
    /// The scanner always shows one trait, and one more every 3 points of insight: 0-2 show one,
    /// 3-5 two, 6-8 three, 9 or more all four.
    /// </summary>
    private const int INSIGHT_POINTS_PER_NPC_SKILL = 3;

    /// <summary>
    /// Chance, per point of competence, that the player sees a fake brought to the counter for what
    /// it is, provided the item is one the player can estimate: competence 10 spots half of them.
    /// </summary>
    private const float FAKE_RECOGNITION_COMPETENCE_MODIFIER = 0.05f;

    private static readonly NPCSkill[] ALL_NPC_SKILLS = new NPCSkill[] { NPCSkill.GREED, NPCSkill.COMPETENCE, NPCSkill.IMPATIENCE, NPCSkill.COLLECTOR };

    [SerializeField]    private string id = null;
    [SerializeField]    private NPC npc = null;
    [SerializeField]    private List<NPCSkill> npcSkillList = new List<NPCSkill>();
    /// <summary>
    /// Localized text, made on first use and saved with the game; ResetNpcStartingSpeech empties it
    /// so it is made again, e.g. for another item or in another language.
    /// </summary>
    [SerializeField]    private string npcStartingSpeech = null;
    /// <summary>
    /// 0 means the player could not estimate the item.
    /// </summary>
    [SerializeField]    private int pcItemEstimatedPrice = 0;
    [SerializeField]    private bool pcItemFakeRecognized = false;
    [SerializeField]    private bool expertCalled = false;
    /// <summary>
    /// -1 on both axes: not rolled yet. Fully transparent black: no skin tone chosen yet.
    /// </summary>
    [SerializeField]    private float scaleX = -1f;
    [SerializeField]    private float scaleY = -1f;
    [SerializeField]    private Color skinColor = new Color(0f, 0f, 0f, 0f);

    /// <summary>
    /// Used by JsonUtility when a saved game is loaded; the fields are then read from the save.
    /// </summary>
    public NPCAssetInfo()
    {
    }

    /// <summary>
    /// isShopCustomer: the NPC comes into the shop and can be scanned, so the traits the player
    /// sees are drawn now. isAuction: the NPC's item is an auction lot, seen only on the auction
    /// monitor. An NPC without an item yet (a story character) gets the player's side when the
    /// item is handed to it.
    /// </summary>
    public NPCAssetInfo(NPC npc, bool isShopCustomer, bool isAuction)
    {
        this.id = Guid.NewGuid().ToString("D");
        this.npc = npc;

        if (npc.Item != null)
        {
            AssignItemParametersForPlayer(isAuction);
        }

        if (isShopCustomer)
        {
            npcSkillList = GenerateNpcSkillList();
        }
    }

    public string Id { get => id; set => id = value; }
    public NPC Npc { get => npc; }
    public List<NPCSkill> NpcSkillList { get => npcSkillList; }
    public int PcItemEstimatedPrice { get => pcItemEstimatedPrice; set => pcItemEstimatedPrice = value; }
    public bool PcItemFakeRecognized { get => pcItemFakeRecognized; set => pcItemFakeRecognized = value; }
    public bool ExpertCalled { get => expertCalled; set => expertCalled = value; }
    public float ScaleX { get => scaleX; set => scaleX = value; }
    public float ScaleY { get => scaleY; set => scaleY = value; }
    public Color SkinColor { get => skinColor; set => skinColor = value; }

    /// <summary>
    /// What the customer says on reaching the counter: a seller offers the item, a buyer asks for
    /// the shop's item. Empty for an NPC that neither buys nor sells (a story character), which
    /// speaks its encounter's dialogue instead.
    /// </summary>
    public string NpcStartingSpeech
    {
        get
        {
            if (string.IsNullOrEmpty(npcStartingSpeech))
            {
                npcStartingSpeech = GenerateStartingSpeech();
            }
            return npcStartingSpeech;
        }
    }

    public void ResetNpcStartingSpeech()
    {
        npcStartingSpeech = null;
    }

    /// <summary>
    /// Works out what the player knows of the NPC's item. A buyer wants an item of the shop's
    /// inventory, so the player knows what the inventory says: its estimate and whether it is a
    /// known fake. Any other item is new to the player: the estimate is the player's own
    /// (PCManager.EstimatePriceForItem, 0 when the item is too rare for the player's competence),
    /// and at the counter a fake the player can estimate is seen for what it is with a chance that
    /// grows with competence. An auction lot is seen only on the monitor, so no fake is spotted
    /// there.
    /// </summary>
    public void AssignItemParametersForPlayer(bool isAuction)
    {
        if (npc.isBuyer)
        {
            InventoryItem inventoryItem = ShopManager.Instance.GetInventoryItem(npc.InventoryId);
            if (inventoryItem != null)
            {
                pcItemEstimatedPrice = inventoryItem.EstimatedPrice;
                pcItemFakeRecognized = inventoryItem.IdentifiedAsCounterfeit;
                return;
            }
        }

        pcItemEstimatedPrice = PCManager.Instance.EstimatePriceForItem(npc.Item);
        pcItemFakeRecognized = !isAuction
            && !npc.Item.Authentic
            && pcItemEstimatedPrice > 0
            && Utils.probabilityCheck(PCManager.Instance.GetCurrentSkill(PCSkill.COMPETENCE) * FAKE_RECOGNITION_COMPETENCE_MODIFIER);
    }

    /// <summary>
    /// The traits the scanner shows, drawn at random among the four; how many follows the player's
    /// insight, employees' bonus included.
    /// </summary>
    private static List<NPCSkill> GenerateNpcSkillList()
    {
        int insight = PCManager.Instance.GetCurrentSkill(PCSkill.INSIGHT);
        int knownSkillsNumber = Mathf.Clamp(1 + insight / INSIGHT_POINTS_PER_NPC_SKILL, 1, ALL_NPC_SKILLS.Length);

        List<NPCSkill> candidates = new List<NPCSkill>(ALL_NPC_SKILLS);
        List<NPCSkill> knownSkills = new List<NPCSkill>();
        for (int i = 0; i < knownSkillsNumber; i++)
        {
            int index = Utils.getRandomIndexForList(candidates.Count);
            knownSkills.Add(candidates[index]);
            candidates.RemoveAt(index);
        }
        return knownSkills;
    }

    private string GenerateStartingSpeech()
    {
        if (npc == null || npc.Item == null || npc.Item.BaseItem == null)
        {
            return null;
        }

        string key;
        if (npc.isSeller)
        {
            key = SELLER_STARTING_SPEECH_KEY;
        }
        else if (npc.isBuyer)
        {
            key = BUYER_STARTING_SPEECH_KEY;
        }
        else
        {
            return null;
        }
        return string.Format(LocalizationService.Instance.GetTextByKey(key), TextManager.LocalizedItemName(npc.Item.BaseItem.Id));
    }
}
