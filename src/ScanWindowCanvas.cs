/*
 * Shows the scan result for a customer: either the customer's body and known traits, or the item
 * they carry with its estimate, stamps and expert option. Initialize stores the element and flags,
 * then routes to RenderNPC plus ScannedNPCDescription, or to RenderItem plus
 * ScannedItemDescription. UI elements are found by child path under this window. OkButton and
 * CallExpertButton later read the stored scannedElement, isFirstSee, fakeRecognized and isItem.
 * After an expert quick estimate, UpdateDataAfterQuickEstimate writes the new figures into the
 * element, and UpdateScanDetailsForItem reruns Initialize to redraw the item view.
 */
using System.Collections.Generic;
using UnityEngine.Localization.Extensions;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Linq;
using System;

public class ScanWindowCanvas : MonoBehaviour
{
    [SerializeField]
    GameObject expertWindowPrefab;

    NPCAsset scannedElement;
    /// <summary>
    /// All set by Initialize. isFirstSee copies the balloon's presentation-speech flag.
    /// fakeRecognized is read from the element only for items and otherwise keeps its previous
    /// value, which is false on a new window.
    /// </summary>
    bool isFirstSee, fakeRecognized, isItem;

    /// <summary>
    /// Initialize the scan window.
    /// Notes : 
    /// Can set false first sees
    /// isFirstSee : if this is the first display for this npc
    /// isItem : if we are displaying an item or a npc
    /// </summary>
    /// <param name="npcToScan">The npc to show, use the bool parameter to specify if it's an item or a npc</param>
    /// <param name="isItem"></param>
    public void Initialize(NPCAsset npcToScan, bool isItem) 
    {
        scannedElement = npcToScan;
        // Captured once here, so OkButton acts on the flag as it was at the last Initialize, even
        // though OkButton itself clears it.
        isFirstSee = NPCBaloon.Instance.IsPresentationSpeech;
        this.isItem = isItem;
        if (isItem)
        {
            fakeRecognized = npcToScan.Info.PcItemFakeRecognized;
            if (isFirstSee)
            {
                NPCBaloon.Instance.ResetAllButtons();
            }

            RenderItem(npcToScan);
            ScannedItemDescription(npcToScan);
        }
        else
        {
            RenderNPC(npcToScan);
            ScannedNPCDescription(npcToScan);
        }

    }

    //render scanned item
    #region Render
    void RenderNPC(NPCAsset npc)
    {
        // The NPC view needs the help buttons; RenderItem hides them.
        transform.Find("HelpButtons").gameObject.SetActive(true);
        string path = "Scanner/ElementScannedPosition/NPC/";
        //hide not active gender
        transform.Find(path + (npc.Info.Npc.Generality.Sex == Sex.Female ? "Female/" : "Male/")).gameObject.SetActive(false);
        path = path + (npc.Info.Npc.Generality.Sex == Sex.Female ? "Male/" : "Female/");
        //reference all scanned elements
        Image body = transform.Find(path + "ScannedBody").GetComponent<Image>();
        Image eyebrows = transform.Find(path + "ScannedEyebrows").GetComponent<Image>();
        Image eyes = transform.Find(path + "ScannedEyes").GetComponent<Image>();
        Image nose = transform.Find(path + "ScannedNose").GetComponent<Image>();
        Image mouth = transform.Find(path + "ScannedMouth").GetComponent<Image>();
        Image cheeks = transform.Find(path + "ScannedCheeks").GetComponent<Image>();
        Image dress = transform.Find(path + "ScannedDress").GetComponent<Image>();
        Image neck = transform.Find(path + "ScannedNeck").GetComponent<Image>();
        Image arms = transform.Find(path + "ScannedArms").GetComponent<Image>();
        Image hair = transform.Find(path + "ScannedHair").GetComponent<Image>();
        Image hands = transform.Find(path + "ScannedHands").GetComponent<Image>();
        Image shoes = transform.Find(path + "ScannedShoes").GetComponent<Image>();
        Image ears = transform.Find(path + "ScannedEars").GetComponent<Image>();
        Image hat = transform.Find(path + "ScannedHat").GetComponent<Image>();

        // Non-recurrent NPCs apply their own ScaleX and ScaleY to the scanned figure; recurrent
        // ones keep the figure's existing scale.
        if(npc.Info.Npc.Type != NPCType.RECURRENT)
        {
            transform.Find(path).transform.localScale = new Vector3(npc.Info.ScaleX, npc.Info.ScaleY , 1f);

        }

        // take sprites from scaled npc
        path = (npc.Info.Npc.Generality.Sex == Sex.Female ? "Appearance/Female/" : "Appearance/Male/");

        // NB : here we access the child in order to not make use of the already existing classes in order to maintain independency between whole project and npc windows
        body.sprite = npc.gameObject.transform.Find(path + "Body").GetComponent<SpriteRenderer>().sprite;
        eyebrows.sprite = npc.gameObject.transform.Find(path + "Eyebrows").GetComponent<SpriteRenderer>().sprite;
        eyes.sprite = npc.gameObject.transform.Find(path + "Eyes").GetComponent<SpriteRenderer>().sprite;
        nose.sprite = npc.gameObject.transform.Find(path + "Nose").GetComponent<SpriteRenderer>().sprite;
        mouth.sprite = npc.gameObject.transform.Find(path + "Mouth").GetComponent<SpriteRenderer>().sprite;
        cheeks.sprite = npc.gameObject.transform.Find(path + "Cheeks").GetComponent<SpriteRenderer>().sprite;
        dress.sprite = npc.gameObject.transform.Find(path + "Dress").GetComponent<SpriteRenderer>().sprite;
        neck.sprite = npc.gameObject.transform.Find(path + "Neck").GetComponent<SpriteRenderer>().sprite;
        arms.sprite = npc.gameObject.transform.Find(path + "Arms").GetComponent<SpriteRenderer>().sprite;
        hair.sprite = npc.gameObject.transform.Find(path + "Hair").GetComponent<SpriteRenderer>().sprite;
        hands.sprite = npc.gameObject.transform.Find(path + "Hands").GetComponent<SpriteRenderer>().sprite;
        shoes.sprite = npc.gameObject.transform.Find(path + "Shoes").GetComponent<SpriteRenderer>().sprite;
        ears.sprite = npc.gameObject.transform.Find(path + "Ears").GetComponent<SpriteRenderer>().sprite;
        hat.sprite = npc.gameObject.transform.Find(path + "Hat").GetComponent<SpriteRenderer>().sprite;

        //NB : here scaling can be avoided by exposing all scales independently
        if (npc.Info.Npc.Type != NPCType.RECURRENT)
        {
            body.color = npc.Info.SkinColor;
            nose.color = npc.Info.SkinColor;
            hands.color = npc.Info.SkinColor;
            ears.color = npc.Info.SkinColor;
        }
        // Sizing runs after the sprite swap so each Image takes the pixel size of its new sprite.
        body.SetNativeSize();
        eyebrows.SetNativeSize();
        eyes.SetNativeSize();
        nose.SetNativeSize();
        mouth.SetNativeSize();
        cheeks.SetNativeSize();
        dress.SetNativeSize();
        neck.SetNativeSize();
        arms.SetNativeSize();
        hair.SetNativeSize();
        hands.SetNativeSize();
        shoes.SetNativeSize();
        ears.SetNativeSize();
        hat.SetNativeSize();
    }

    void RenderItem(NPCAsset npcWithItem)
    {
        transform.Find("HelpButtons").gameObject.SetActive(false);
        Image body = transform.Find("Scanner/ElementScannedPosition/Item/ScannedItemBody").GetComponent<Image>();
        // The sprite is fetched by name from the asset bundles, and the color is forced to opaque
        // white so the sprite shows untinted.
        body.sprite = AssetBundleManager.Instance.GetItemSprite(npcWithItem.Info.Npc.Item.BaseItem.SpriteName);
        body.color = new Color(1f, 1f, 1f, 1f);
               
        // The condition overlay follows the item's Quality, and the rays follow its FinalRarity.
        ItemAsset.SetConditionSprite(npcWithItem.Info.Npc.Item.Quality, transform.Find("Scanner/ElementScannedPosition/Item/ScannedItemBody/ScannedItemConditionsLayer").GetComponent<Image>());
        ItemAsset.SetItemRays(npcWithItem.Info.Npc.Item.FinalRarity, transform.Find("Scanner/ElementScannedPosition/Item/ScaledRays/Rays").gameObject);
    }
    #endregion
    #region Description
    void ScannedNPCDescription(NPCAsset npcAsset)
    {
        // The NPC view hides the item-only text, both stamps and the expert button.
        transform.Find("ScanDetails/ItemDescription").gameObject.SetActive(false);//ItemDescription text
        transform.Find("ScanDetails/TimbroFake").gameObject.SetActive(false);
        transform.Find("ScanDetails/TimbroExpert").gameObject.SetActive(false);
        transform.Find("CallExpertButton").gameObject.SetActive(false);
        NPC npc = npcAsset.Info.Npc;
        transform.Find("ScannedNPCName").GetComponent<Text>().text = npc.Generality.getFullName();

        List<NPCSkill> NPCSkillList = npcAsset.Info.NpcSkillList;
        // Greed and competence are shown on sliders, impatience and collector as toggles, as set
        // by the isBool argument.
        SetNPCSkillValue(npc, NPCSkill.GREED, NPCSkillList, false);
        SetNPCSkillValue(npc, NPCSkill.COMPETENCE, NPCSkillList, false);
        SetNPCSkillValue(npc, NPCSkill.IMPATIENCE, NPCSkillList, true);
        SetNPCSkillValue(npc, NPCSkill.COLLECTOR, NPCSkillList, true);
        GameObject traitsMissing = transform.Find("ScanDetails/NPCDescription/TraitsMissing").gameObject;
        // A list of four means all four traits are known, so the missing-traits note is hidden;
        // otherwise the note shows the prompt for more insight. For example, if only GREED and
        // COMPETENCE are known, Count is 2, so the note appears while the impatience and collector
        // value rows are hidden.
        if (NPCSkillList.Count == 4)
        {
            traitsMissing.SetActive(false);
        }
        else
        {
            traitsMissing.GetComponent<Text>().text = TextManager.WishMoreInsight();
        }
        // The NPC path always hides the share button.
        ManageShareButton(false);
    }

    /// <summary>
    /// Manage npc skills' slider and toggle values such as :
    /// If the skill is present
    /// if bool print bool skill
    /// if not print slider skill
    /// </summary>
    /// <param name="npc"></param>
    /// <param name="skill"></param>
    /// <param name="skillList"></param>
    /// <param name="isBool"></param>
    void SetNPCSkillValue(NPC npc, NPCSkill skill, List<NPCSkill> skillList, bool isBool)
    {
        GameObject skillGameObject = GetNpcSkillValueField(skill);
        if(skillList.Contains(skill))
        {
            GetNpcSkillValueField(skill, false).SetActive(false);
            if(isBool)
            {
                // The toggle lives in a child of the value object, whereas the slider sits on the
                // value object itself.
                skillGameObject.transform.GetComponentInChildren<Toggle>().isOn = npc.GetNPCSkillBool(skill);
            }
            else
            {
                skillGameObject.GetComponent<Slider>().value = npc.GetNPCSkillInt(skill);
            }
        }
        else
        {
            skillGameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Return the graphics reference for each skill
    /// </summary>
    /// <param name="skill"></param>
    /// <param name="isKnown"></param>
    /// <returns></returns>
    GameObject GetNpcSkillValueField(NPCSkill skill, bool isKnown = true)
    {
        switch (skill)
        {
            case NPCSkill.GREED:
                if (isKnown)
                {
                   return transform.Find("ScanDetails/NPCDescription/GreedValue/TraitSlider").gameObject;

                }
                else
                {
                    return transform.Find("ScanDetails/NPCDescription/GreedUnknown").gameObject;
                }
            case NPCSkill.COMPETENCE:
                if (isKnown)
                {
                    return transform.Find("ScanDetails/NPCDescription/CompetenceValue/TraitSlider").gameObject;
                }
                else
                {
                    return transform.Find("ScanDetails/NPCDescription/CompetenceUnknown").gameObject;
                }

            case NPCSkill.IMPATIENCE:
                if (isKnown)
                {
                    return transform.Find("ScanDetails/NPCDescription/ImpatientValue").gameObject;
                }
                else
                {
                    return transform.Find("ScanDetails/NPCDescription/ImpatientUnknown").gameObject;
                }

            case NPCSkill.COLLECTOR:
                if (isKnown)
                {
                    return transform.Find("ScanDetails/NPCDescription/CollectorValue").gameObject;

                }
                else
                {
                    return transform.Find("ScanDetails/NPCDescription/CollectorUnknown").gameObject;
                }
        }
        return null;
    }

    void ScannedItemDescription(NPCAsset npcAsset)
    {
        transform.Find("ScanDetails/NPCDescription").gameObject.SetActive(false);//NPCDescription text
        transform.Find("ScannedItemName").GetComponent<Text>().text = TextManager.ToUpperCaseFirstLetter(TextManager.LocalizedItemName(npcAsset.Info.Npc.Item.BaseItem.Id));

        Text description = transform.Find("ScanDetails/ItemDescription").GetComponent<Text>();
        // price is the trade's current estimate. prevPrice stays 0 unless the item is already in
        // the shop inventory with a non-zero paid amount. verifiedByExpert is likewise false for
        // items not in the inventory.
        int price = TradeManager.Instance.EstimatedPrice;
        int prevPrice = 0;
        bool verifiedByExpert = false;
        InventoryItem item = ShopManager.Instance.GetInventoryItem(npcAsset.Info.Npc.InventoryId);
        if (item != null)
        {
            verifiedByExpert = item.EstimatedByExpert;
            if(item.Payed != 0)
            {
                prevPrice = item.Payed;
            }
        }
        description.text = TextManager.ScannedItemDescription(npcAsset.Info.Npc.Item, price, prevPrice); //description based on fake competence skill
        // The stamps follow fakeRecognized from Initialize and the inventory's expert flag.
        transform.Find("ScanDetails/TimbroFake").gameObject.SetActive(fakeRecognized);
        transform.Find("ScanDetails/TimbroExpert").gameObject.SetActive(verifiedByExpert);

        // The expert button is shown only when the first visible customer is a seller, the shop
        // has an expert employee and negotiation has not started. It is then disabled if this
        // element already used the expert or no calls remain.
        if (NPCQueue.Instance.VisibleCustomerQueue.ElementAt(0).Info.Npc.Type == NPCType.SELLER
            && ShopManager.Instance.HasEmployee(EmployeeType.EXPERT)
            && !NPCBaloon.Instance.IsNegotiationTime)
        {
            transform.Find("CallExpertButton/Text").GetComponent<Text>().text = TextManager.CallExpert();
            if (npcAsset.Info.ExpertCalled || GameManager.Instance.Game.CallExpertAvailable <= 0)
            {
                transform.Find("CallExpertButton").GetComponent<Button>().interactable = false;
            }
        }
        else
        {
            transform.Find("CallExpertButton").gameObject.SetActive(false);
        }

        // The share button appears only when sharing is enabled and negotiation has not started.
        if (ShareManager.IsShareEnabled())
        {
            ManageShareButton(!NPCBaloon.Instance.IsNegotiationTime);
        }
        else
        {
            ManageShareButton(false);
        }
    }
    #endregion
    #region Buttons
    public void OkButton()
    {
        // Destroy takes effect at the end of the frame, so the rest of this method still runs.
        Destroy(gameObject);

        // if it's expert showing no need to further managing
        if(isItem && scannedElement.Info.Npc.Type == NPCType.RECURRENT)
        {
            return;
        } 

        //only in item case after the first time
        if(isFirstSee && isItem)
        {
            NPCBaloon.Instance.IsPresentationSpeech = false;
            //"Let's see" electricity has already been spent, so we don't want to trigger it again during initial scans
            NPCBaloon.Instance.ExitLetsSeeWindow(fakeRecognized);

            NPCBaloon.Instance.SetAllScanControls(true);
        }
        else if (!NPCBaloon.Instance.IsNegotiationTime && fakeRecognized && isItem)//only item if fake and not in negotiation
        {
            NPCBaloon.Instance.ResetAllButtons();
            NPCBaloon.Instance.ExitLetsSeeWindow(fakeRecognized);
        }
    }

    public void CallExpertButton()
    {
        // With no calls left, nothing happens. Otherwise one call is spent and the button is
        // locked before the estimate, so a failed estimate below still uses up the call.
        if (GameManager.Instance.Game.CallExpertAvailable <= 0)
        {
            return;
        }
        GameManager.Instance.Game.CallExpertAvailable--;
        scannedElement.Info.ExpertCalled = true;
        transform.Find("CallExpertButton/Text").GetComponent<Text>().text = TextManager.CallExpert();
        transform.Find("CallExpertButton").GetComponent<Button>().interactable = false;
        int newPrice = PCManager.Instance.EstimatePriceForItem(scannedElement.Info.Npc.Item, EmployeeTypeMethods.EXPERT_QUICK_ESTIMATE_COMPETENCE, false);
        // True when the expert's fixed competence exceeds the player's current competence; it is
        // passed to the description text.
        bool competenceDowngraded = (EmployeeTypeMethods.EXPERT_QUICK_ESTIMATE_COMPETENCE > PCManager.Instance.GetCurrentSkill(PCSkill.COMPETENCE));
        // A zero estimate counts as failure: a generic window names the item, and the method stops
        // before fake detection and the expert window.
        if (newPrice == 0)
        {
            Instantiate(AssetBundleManager.Instance.GetGenericWindow()).GetComponent<GenericWindow>().PrintOnWindow(
                TextManager.CallExpertWindowTitle(), TextManager.CallExpertFailWindowDescription(TextManager.LocalizedItemName(scannedElement.Info.Npc.Item.BaseItem.Id)));
            return;
        }
        bool fakeDetected = false;
        // Authentic items are never reported fake. A fake that was already recognized counts as
        // detected; otherwise the shop's ExpertQuickEstimateCheckFake decides.
        if (!scannedElement.Info.Npc.Item.Authentic)
        {
            if (fakeRecognized)
            {
                fakeDetected = true;
            }
            else
            {
                fakeDetected = ShopManager.Instance.ExpertQuickEstimateCheckFake();
            }
        }

        GameObject expertWindow = Instantiate(expertWindowPrefab);
        CallExpertWindowCanvas callExpertWindow = expertWindow.GetComponent<CallExpertWindowCanvas>();
        callExpertWindow.Initialize(newPrice, fakeDetected);
        // The description compares the new estimate with the element's previous
        // PcItemEstimatedPrice.
        expertWindow.GetComponent<GenericWindow>().PrintOnWindow(TextManager.CallExpertWindowTitle(), TextManager.CallExpertWindowDescription(newPrice, scannedElement.Info.PcItemEstimatedPrice, fakeDetected, TextManager.LocalizedItemName(
                                                            scannedElement.Info.Npc.Item.BaseItem.Id), competenceDowngraded));
    }

    /// <summary>
    /// Writes the new estimate and fake flag into the element. Initialize rereads
    /// PcItemFakeRecognized, so calling this before UpdateScanDetailsForItem puts the new fake
    /// state into the redrawn view and its stamp.
    /// </summary>
    public void UpdateDataAfterQuickEstimate(int newEstimate, bool isFakeRecognized)
    {
        scannedElement.Info.PcItemEstimatedPrice = newEstimate;
        scannedElement.Info.PcItemFakeRecognized = isFakeRecognized;
    }

    /// <summary>
    /// Redraws as an item through Initialize, which also re-reads the presentation-speech flag.
    /// </summary>
    public void UpdateScanDetailsForItem()
    {
        Initialize(scannedElement, true);
    }

    #endregion

    #region Share

    /// <summary>
    /// Logs the share click to analytics before sharing the item through the ShareManager on this
    /// object.
    /// </summary>
    public void ShareButton()
    {
        AnalyticsService.SocialIconClicked(AnalyticsService.SocialType.SHARE_DEAL);
        GetComponent<ShareManager>().Share(ShareManager.ShareType.ITEM);
    }

    void ManageShareButton(bool isActive)
    {
        transform.Find("ShareButton").gameObject.SetActive(isActive);
    }
    #endregion
}
