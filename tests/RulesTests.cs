using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the day cycle and the haggle rest on: the price grid of the counter offer
/// (Utils.GetCounterOfferIncrement / GetPriceRoundedByIncrement), the weeks (Utils' week days), and
/// what the player's skills do (PCManager).
/// </summary>
public class RulesTests
{
    [Fact]
    public void HoldingPlusOrMinusStepsTheOfferAlongThePriceGridBetweenNothingAndThePlayersCash()
    {
        HostRun run = new HostRun();
        run.Do("wait 1", "call MainMenuManager StartGame false", "wait 2");
        foreach (string skill in new[] { "competence", "competence", "charisma", "charisma", "charisma", "insight", "insight", "insight", "luck", "luck" })
            run.Do("call CharCustomizationCanvas IncrementChar " + skill);
        run.Do("type Nickname Tester", "call CharCustomizationCanvas StartGame", "wait 3");
        Random.InitState(5);
        run.Do("call StartDayCanvass OpenButton");
        for (int i = 0; i < 30 && (NPCQueue.Instance.VisibleCustomerQueue.Count == 0 || NPCQueue.Instance.VisibleCustomerQueue[0].ActualPosition != 0); i++)
            run.Do("wait 1");
        Assert.Equal(NPCType.SELLER, NPCQueue.Instance.VisibleCustomerQueue[0].Info.Npc.Type);
        run.Do("call NPCBaloon LetsSeeButton", "call ScanWindowCanvas OkButton", "call NPCBaloon LetsDealButton", "wait 1");

        int cash = GameManager.Instance.Game.Cash;
        List<int> up = Hold(run, "IncrementOfferButton"), down = Hold(run, "DecrementOfferButton");
        // Held on, it stops on the last price of the grid the player can pay (TradeControls' cap), and
        // on the way down at nothing.
        Assert.Equal(Utils.GetPriceRoundedByIncrement(cash), up[up.Count - 1]);
        Assert.Equal(0, down[down.Count - 1]);
        for (int i = 1; i < up.Count; i++) Assert.True(up[i] >= up[i - 1] && down[i] <= down[i - 1]);
        foreach (int offer in up.Concat(down))
        {
            Assert.InRange(offer, 0, cash);
            Assert.Equal(0, offer % Utils.GetCounterOfferIncrement(offer));
        }
    }

    /// <summary>Holds the button for 30 seconds and notes the offer every half second.</summary>
    private static List<int> Hold(HostRun run, string button)
    {
        List<int> offers = new List<int>();
        run.Do("set CounterOfferDisplay " + button + " true");
        for (int i = 0; i < 60; i++)
        {
            run.Do("wait 0.5");
            offers.Add(Object.FindObjectOfType<TradeControls>().CounterOffer);
        }
        run.Do("set CounterOfferDisplay " + button + " false");
        return offers;
    }

    /// <summary>The rounding branches: on the grid already, above it, a negative price (the sign of
    /// the remainder), and a rounding up that reaches the next, coarser range.</summary>
    [Theory]
    [InlineData(1250)]
    [InlineData(1234)]
    [InlineData(-7)]
    [InlineData(199)]
    public void APriceRoundsToTheNearestStepsOfItsOwnIncrementAroundIt(int price)
    {
        int step = Utils.GetCounterOfferIncrement(price);
        int down = Utils.GetPriceRoundedByIncrement(price);
        int up = Utils.GetPriceRoundedByIncrement(price, 0, true);
        Assert.Equal(down, Utils.GetPriceRoundedByIncrement(price, step));
        Assert.Equal(0, down % step);
        Assert.Equal(0, up % step);
        Assert.InRange(price - down, 0, step - 1);
        Assert.InRange(up - price, 0, step - 1);
        Assert.Equal(price % step == 0 ? price : down + step, up);
        // A rounded price keeps its rounding (the trade rounds the NPC's every new offer again).
        Assert.Equal(up, Utils.GetPriceRoundedByIncrement(up, 0, true));
        Assert.Equal(down, Utils.GetPriceRoundedByIncrement(down));
    }

    [Fact]
    public void StepsGrowWithThePriceAndSteppingFromAGridPriceStaysOnTheGrid()
    {
        // CounterOfferDisplay steps by the increment of the price it is on; TradeService rounds the
        // NPC's offers up, which must not take a seller's offer past its previous one.
        int previousStep = 1;
        for (int price = 0; price < 5000000; price += Utils.GetCounterOfferIncrement(price))
        {
            int step = Utils.GetCounterOfferIncrement(price);
            Assert.True(step >= previousStep);
            Assert.Equal(0, step % previousStep);
            Assert.Equal(0, price % step);
            Assert.Equal(step, Utils.GetCounterOfferIncrement(-price));
            int below = price - step;
            Assert.Equal(0, below % Utils.GetCounterOfferIncrement(below));
            Assert.True(Utils.GetPriceRoundedByIncrement(price - 1, 0, true) <= price);
            previousStep = step;
        }
    }

    [Fact]
    public void WeeksHaveSevenDaysFromDayOne()
    {
        // Day 1 is the first day of a new game (Game.IncrementDay from 0 on the first start of day).
        Assert.True(Utils.IsFirstDayOfWeek(1));
        for (int day = 1; day <= 60; day++)
        {
            int dayOfWeek = Utils.GetDayOfWeekNumber(day);
            Assert.InRange(dayOfWeek, 1, 7);
            Assert.Equal(day % 7 == 0, Utils.IsLastDayOfWeek(day));
            Assert.Equal(Utils.IsLastDayOfWeek(day), Utils.IsFirstDayOfWeek(day + 1));
            Assert.Equal(Utils.GetWeekNumber(day) + (Utils.IsLastDayOfWeek(day) ? 1 : 0), Utils.GetWeekNumber(day + 1));
            int next = Utils.GetNextFirstDayOfWeek(day);
            Assert.True(Utils.IsFirstDayOfWeek(next));
            Assert.Equal(Utils.GetWeekNumber(day) + 1, Utils.GetWeekNumber(next));
            Assert.Equal(8 - dayOfWeek, next - day);
        }
    }

    [Fact]
    public void MoreSkillTradesBetterWithinTheBoundsTheTradeNeeds()
    {
        new HostRun("pc");
        GameManager.Instance.StartNewGame();
        PCManager pcManager = PCManager.Instance;
        float[] last = null;
        for (int skill = PC.MINIMUM_SKILL_VALUE; skill <= PC.MAXIMUM_SKILL_VALUE; skill++)
        {
            foreach (PCSkill pcSkill in new[] { PCSkill.CHARISMA, PCSkill.INSIGHT, PCSkill.LUCK }) pcManager.SetSkill(pcSkill, skill);
            // Each is the player's gain: more room on price, a bigger concession, a later last call,
            // fewer fakes spotted, more good events (the last one capped).
            float[] effects = { pcManager.GetPriceVariationPercentageModifier(), pcManager.GetCounterOfferModifier(),
                pcManager.GetLastCallProbabilityModifier(), pcManager.GetFakeDiscoveryProbabilityModifier(), pcManager.GetPositiveDirectEventProbability() };
            for (int i = 0; last != null && i < effects.Length; i++) Assert.True(i < 4 ? effects[i] > last[i] : effects[i] >= last[i]);
            last = effects;
            // PCSkillsManager: -1 is the price of a skill at its maximum, which disables its button.
            Assert.True(skill < PC.MAXIMUM_SKILL_VALUE ? pcManager.GetSkillIncrementPrice(skill) > 0 : pcManager.GetSkillIncrementPrice(skill) == -1);
        }
        // DirectEventService adds and takes skill points freely: the skill stays in its range.
        pcManager.SetSkill(PCSkill.CHARISMA, PC.MAXIMUM_SKILL_VALUE + 5);
        pcManager.SetSkill(PCSkill.INSIGHT, PC.MINIMUM_SKILL_VALUE - 5);
        Assert.Equal(PC.MAXIMUM_SKILL_VALUE, GameManager.Instance.Game.Pc.GetPCSkillValue(PCSkill.CHARISMA));
        Assert.Equal(PC.MINIMUM_SKILL_VALUE, GameManager.Instance.Game.Pc.GetPCSkillValue(PCSkill.INSIGHT));

        // The best passive employees add their level on top of the maximum skill: a patient customer
        // must still make a last call some day (TradeService's 0.3 a turn, less the modifier), and a
        // direct event can still be bad.
        foreach (EmployeeType type in new[] { EmployeeType.CLERK, EmployeeType.LUCK })
            GameManager.Instance.Game.Shop.PassiveEmployees.Add(new Employee { EmployeeType = type, Level = Employee.MAXIMUM_LEVEL });
        Assert.True(pcManager.GetLastCallProbabilityModifier() < 0.3f);
        Assert.True(pcManager.GetPositiveDirectEventProbability() < 1f);
    }

    private static Item ItemOf(Rarity rarity, int price)
    {
        return new Item { FinalRarity = rarity, FinalPrice = price };
    }

    [Fact]
    public void AnEstimateIsMadeOnlyWithTheCompetenceTheRarityNeedsAndTightensAsCompetenceGrows()
    {
        Random.InitState(11);
        PCManager pcManager = PCManager.Instance;
        bool expertFailsSomewhere = false;
        foreach (Rarity rarity in System.Enum.GetValues(typeof(Rarity)))
        {
            // 0 is "not estimated" everywhere (the scanner, the expert's fail window, the sheet).
            Assert.True(pcManager.EstimatePriceForItem(ItemOf(rarity, 1000), PC.MAXIMUM_SKILL_VALUE, true) > 0);
            expertFailsSomewhere |= pcManager.EstimatePriceForItem(ItemOf(rarity, 1000), EmployeeTypeMethods.EXPERT_QUICK_ESTIMATE_COMPETENCE, true) == 0;
            // What a competence values, more competence values too, and so are the commoner rarities.
            for (int competence = PC.MINIMUM_SKILL_VALUE; competence < PC.MAXIMUM_SKILL_VALUE; competence++)
                if (pcManager.EstimatePriceForItem(ItemOf(rarity, 1000), competence, true) > 0)
                {
                    Assert.True(pcManager.EstimatePriceForItem(ItemOf(rarity, 1000), competence + 1, true) > 0);
                    Assert.True(rarity == Rarity.COMMON || pcManager.EstimatePriceForItem(ItemOf(rarity - 1, 1000), competence, true) > 0);
                }
        }
        Assert.True(expertFailsSomewhere);
        // An item worth next to nothing still gets an estimate, never 0.
        Assert.True(PCManager.EstimatePriceForItemByExpert(ItemOf(Rarity.COMMON, 0)) > 0);

        int[] worstMiss = new int[PC.MAXIMUM_SKILL_VALUE + 1];
        for (int competence = 0; competence <= PC.MAXIMUM_SKILL_VALUE; competence++)
            for (int i = 0; i < 400; i++)
                worstMiss[competence] = Mathf.Max(worstMiss[competence],
                    Mathf.Abs(pcManager.EstimatePriceForItem(ItemOf(Rarity.COMMON, 10000), competence, true) - 10000));
        for (int competence = 1; competence <= PC.MAXIMUM_SKILL_VALUE; competence++)
            Assert.True(worstMiss[competence] <= worstMiss[competence - 1]);
        Assert.True(worstMiss[PC.MAXIMUM_SKILL_VALUE] < worstMiss[0]);
    }
}
