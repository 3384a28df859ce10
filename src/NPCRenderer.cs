/*
 * Builds each NPC's look by giving every sprite slot a style model and a sprite index, and serves
 * the matching sprites from sprite sheets that are loaded on demand and cached. setSpritePositions
 * runs in a fixed order: the body is fixed first, impatient eyes next, then one slot per unit of
 * competence, one slot for a collector, one slot per unit of greed, and every slot still free gets
 * the neutral model. The working slotList is shared across these steps, and each claim removes
 * slots from it, so earlier traits limit the choices left for later ones. hairColor also carries
 * over between GetSpritePosition calls, so cheeks, eyebrows, hair and mouth share one index for
 * each NPC. Awake must run before any NPC is built, because it fills the master slot list that
 * each build copies.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene singleton component; other code reaches it through Instance.
/// </summary>
public class NPCRenderer:MonoBehaviour
{
    /// <summary>
    /// Matches the 14 slots that Awake adds to npcCompleteSlotList.
    /// </summary>
    public static int TOTAL_SPRITE_SLOT = 14;

    /// <summary>
    /// Cache of loaded sheets, one entry per gender, slot and model combination; GetSpriteArray
    /// adds entries and only ClearSsList empties it.
    /// </summary>
    private List<SpriteSheet> ssList = new List<SpriteSheet>();

    /// <summary>
    /// Master slot list, filled once in Awake; setSpritePositions copies it for each NPC and never
    /// changes it, and its order is the order in which leftover slots get the neutral model.
    /// </summary>
    private List<NPCSpriteSlot> npcCompleteSlotList = new List<NPCSpriteSlot>();

    /// <summary>
    /// Slots a model may not be placed on when a trait picks a slot; all seven listed here have no
    /// professionale sheet in GetResourcePath for either sex.
    /// </summary>
    private static NPCSpriteSlot[] professionalAnticontext = new NPCSpriteSlot[]{NPCSpriteSlot.HAT, NPCSpriteSlot.EYEBROWS, NPCSpriteSlot.NOSE, NPCSpriteSlot.CHEEKS, NPCSpriteSlot.MOUTH, NPCSpriteSlot.NECK, NPCSpriteSlot.EARS};

    private static NPCSpriteSlot[] stravagantAnticontext = new NPCSpriteSlot[]{NPCSpriteSlot.NOSE, NPCSpriteSlot.EARS};

    private static NPCSpriteSlot[] trasAnticontext = new NPCSpriteSlot[]{NPCSpriteSlot.NOSE};

    /// <summary>
    /// Empty, so a precious trait can take any slot still free.
    /// </summary>
    private static NPCSpriteSlot[] preciousAnticontext = new NPCSpriteSlot[]{};

    /// <summary>
    /// Empty, so a rebel trait can take any slot still free.
    /// </summary>
    private static NPCSpriteSlot[] rebelAnticontext = new NPCSpriteSlot[]{};

    /// <summary>
    /// Slots still unclaimed for the NPC being built; null until the first setSpritePositions call,
    /// which GetRandomSpriteSlotByNPCModel relies on.
    /// </summary>
    private List<NPCSpriteSlot> slotList;

    /// <summary>
    /// Index shared by the cheeks, eyebrows, hair and mouth slots of one NPC; -1 means none has
    /// been picked yet, and setSpritePositions resets it when it finishes.
    /// </summary>
    private int hairColor = -1;

    /// <summary>
    /// Null until some NPCRenderer has run Awake.
    /// </summary>
    public static NPCRenderer Instance
    {
        get
        {
            return instance;
        }

    }

    private static NPCRenderer instance;

    /// <summary>
    /// A second instance destroys its own GameObject and returns before filling the slot list, so
    /// only the first instance ever has a populated npcCompleteSlotList.
    /// </summary>
    void Awake()
    {
        if(instance != null && instance != this)
        {
            Object.Destroy(this.gameObject);
            return;
        }
        else
        {
            instance = this;
        }
        npcCompleteSlotList.Add(NPCSpriteSlot.BODY);
        npcCompleteSlotList.Add(NPCSpriteSlot.HAIR);
        npcCompleteSlotList.Add(NPCSpriteSlot.HAT);
        npcCompleteSlotList.Add(NPCSpriteSlot.EYEBROWS);
        npcCompleteSlotList.Add(NPCSpriteSlot.EYES);
        npcCompleteSlotList.Add(NPCSpriteSlot.NOSE);
        npcCompleteSlotList.Add(NPCSpriteSlot.CHEEKS);
        npcCompleteSlotList.Add(NPCSpriteSlot.MOUTH);
        npcCompleteSlotList.Add(NPCSpriteSlot.NECK);
        npcCompleteSlotList.Add(NPCSpriteSlot.DRESS);
        npcCompleteSlotList.Add(NPCSpriteSlot.ARMS);
        npcCompleteSlotList.Add(NPCSpriteSlot.SHOES);
        npcCompleteSlotList.Add(NPCSpriteSlot.HANDS);
        npcCompleteSlotList.Add(NPCSpriteSlot.EARS);

    }

    /// <summary>
    /// Lazy cache lookup: on a miss it resolves the asset name and asks AssetBundleManager for the
    /// sheet, then stores it so later calls for the same triple skip the load; combinations with no
    /// asset name return an empty array and are not cached, so they are resolved again on every
    /// call.
    /// </summary>
    private Sprite[] GetSpriteArray(Sex gender, NPCSpriteSlot slot, NPCModel model)
    {
        if (!ssList.Exists(x => x.gender == gender 
            && x.slot == slot 
            && x.model == model))
        {
            string pngToLoad = GetResourcePath(gender, slot, model);
            if (pngToLoad != "")
            {
                SpriteSheet ss = new SpriteSheet();
                ss.gender = gender;
                ss.slot = slot;
                ss.model = model;
                ss.spriteSheet = AssetBundleManager.Instance.GetNPCSpritesheet(pngToLoad);
                ssList.Add(ss);
                return ss.spriteSheet;
            }
            return new Sprite[]{};
        }
        // Entries are only added after Exists fails, so there is at most one match per key.
        return ssList.Find(x => x.gender == gender 
            && x.slot == slot 
            && x.model == model).spriteSheet;
    }

    /// <summary>
    /// Maps a sex, slot and model to a sheet name in the asset bundle; female names are the male
    /// ones with a "donna_" prefix, BODY ignores the model, and any combination not listed, such as
    /// a male nose with the stravagante model, gives an empty string.
    /// </summary>
    private string GetResourcePath(Sex gender, NPCSpriteSlot spriteSlot, NPCModel model)
    {
        if(gender == Sex.M)
        {
            if(spriteSlot == NPCSpriteSlot.BODY)
            {
                return "body";
            }
            else if(spriteSlot == NPCSpriteSlot.ARMS)
            {
                // ARMS has no neutral entry, so when the final neutral fill reaches ARMS,
                // GetSpritePosition gets an empty sheet and stores -1 for that slot.
                switch (model)
                {
                    case NPCModel.PREZIOSO: return "braccia_prezioso";
                    case NPCModel.RIBELLE: return "braccia_ribelle";
                    case NPCModel.STRAVAGANTE: return "braccia_stravagante";
                    case NPCModel.TRASANDATO: return "braccia_trasandato";
                    default: return "";
                }
            }
            else if(spriteSlot == NPCSpriteSlot.CHEEKS)
            {
                // CHEEKS, HAT and NECK also lack a neutral entry, so left over they get -1
                // positions the same way.
                switch (model)
                {
                    case NPCModel.PREZIOSO: return "guance_prezioso";
                    case NPCModel.RIBELLE: return "guance_ribelle";
                    case NPCModel.STRAVAGANTE: return "guance_stravagante";
                    case NPCModel.TRASANDATO: return "guance_trasandato";
                    default: return "";
                }
            }
            else if(spriteSlot == NPCSpriteSlot.DRESS)
            {
                switch (model)
                {
                    case NPCModel.NEUTRALE: return "vestiti_neutro";
                    case NPCModel.PREZIOSO: return "vestiti_prezioso";
                    case NPCModel.PROFESSIONALE: return "vestiti_professionale";
                    case NPCModel.RIBELLE: return "vestiti_ribelle";
                    case NPCModel.STRAVAGANTE: return "vestiti_stravagante";
                    case NPCModel.TRASANDATO: return "vestiti_trasandato";
                    default: return "";
                }
            }
            else if(spriteSlot == NPCSpriteSlot.EARS)
            {
                switch (model)
                {
                    case NPCModel.NEUTRALE: return "orecchie_neutro";
                    case NPCModel.PREZIOSO: return "orecchie_prezioso";
                    case NPCModel.RIBELLE: return "orecchie_ribelle";
                    case NPCModel.STRAVAGANTE: return "orecchie_stravagante";
                    case NPCModel.TRASANDATO: return "orecchie_trasandato";
                    default: return "";
                }
            }
            else if(spriteSlot == NPCSpriteSlot.EYEBROWS)
            {
                switch (model)
                {
                    case NPCModel.NEUTRALE: return "sopracciglia_neutro";
                    case NPCModel.PREZIOSO: return "sopracciglia_prezioso";
                    case NPCModel.RIBELLE: return "sopracciglia_ribelle";
                    case NPCModel.STRAVAGANTE: return "sopracciglia_stravagante";
                    case NPCModel.TRASANDATO: return "sopracciglia_trasandato";
                    default: return "";
                }
            }
            else if(spriteSlot == NPCSpriteSlot.EYES)
            {
                // EYES is the only slot with an impaziente sheet, which is why setSpritePositions
                // puts the impatient model only on the eyes.
                switch(model)
                {
                    case NPCModel.IMPAZIENTE: return "occhi_impaziente";
                    case NPCModel.NEUTRALE: return "occhi_neutro";
                    case NPCModel.PREZIOSO: return "occhi_prezioso";
                    case NPCModel.PROFESSIONALE: return "occhi_professionale";
                    case NPCModel.RIBELLE: return "occhi_ribelle";
                    case NPCModel.STRAVAGANTE: return "occhi_stravagante";
                    case NPCModel.TRASANDATO: return "occhi_trasandato";
                    default: return "";
                }
            }
            else if(spriteSlot == NPCSpriteSlot.HAIR)
            {
                switch (model)
                {
                    case NPCModel.NEUTRALE: return "capelli_neutro";
                    case NPCModel.PROFESSIONALE: return "capelli_professionale";
                    case NPCModel.TRASANDATO: return "capelli_trasandato";
                    case NPCModel.PREZIOSO: return "capelli_prezioso";
                    case NPCModel.RIBELLE: return "capelli_ribelle";
                    case NPCModel.STRAVAGANTE: return "capelli_stravagante";
                    default: return "";
                }
            }
            else if(spriteSlot == NPCSpriteSlot.HANDS)
            {
                switch (model)
                {
                    case NPCModel.PROFESSIONALE: return "mano_professionale";
                    case NPCModel.TRASANDATO: return "mano_trasandato";
                    case NPCModel.PREZIOSO: return "mano_prezioso";
                    case NPCModel.RIBELLE: return "mano_ribelle";
                    case NPCModel.STRAVAGANTE: return "mano_stravagante";
                    default: return "";
                }
            }
            else if(spriteSlot == NPCSpriteSlot.HAT)
            {
                switch (model)
                {
                    case NPCModel.TRASANDATO: return "cappello_trasandato";
                    case NPCModel.PREZIOSO: return "cappello_prezioso";
                    case NPCModel.RIBELLE: return "cappello_ribelle";
                    case NPCModel.STRAVAGANTE: return "cappello_stravagante";
                    default: return "";
                }
            }
            else if(spriteSlot == NPCSpriteSlot.MOUTH)
            {
                switch (model)
                {
                    case NPCModel.NEUTRALE: return "bocca_neutro";
                    case NPCModel.TRASANDATO: return "bocca_trasandato";
                    case NPCModel.PREZIOSO: return "bocca_prezioso";
                    case NPCModel.RIBELLE: return "bocca_ribelle";
                    case NPCModel.STRAVAGANTE: return "bocca_stravagante";
                    default: return "";
                }
            }
            else if(spriteSlot == NPCSpriteSlot.NECK)
            {
                switch (model)
                {
                    case NPCModel.TRASANDATO: return "collo_trasandato";
                    case NPCModel.PREZIOSO: return "collo_prezioso";
                    case NPCModel.RIBELLE: return "collo_ribelle";
                    case NPCModel.STRAVAGANTE: return "collo_stravagante";
                    default: return "";
                }
            }
            else if(spriteSlot == NPCSpriteSlot.NOSE)
            {
                // No stravagante or professionale nose; the stravagante and professional
                // anticontexts keep traits off this slot.
                switch (model)
                {
                    case NPCModel.NEUTRALE: return "naso_neutro";
                    case NPCModel.TRASANDATO: return "naso_trasandato";
                    case NPCModel.PREZIOSO: return "naso_prezioso";
                    case NPCModel.RIBELLE: return "naso_ribelle";
                    default: return "";
                }
            }
            else if(spriteSlot == NPCSpriteSlot.SHOES)
            {
                switch (model)
                {
                    case NPCModel.NEUTRALE: return "scarpe_neutro";
                    case NPCModel.PROFESSIONALE: return "scarpe_professionale";
                    case NPCModel.TRASANDATO: return "scarpe_trasandato";
                    case NPCModel.PREZIOSO: return "scarpe_prezioso";
                    case NPCModel.RIBELLE: return "scarpe_ribelle";
                    case NPCModel.STRAVAGANTE: return "scarpe_stravagante";
                    default: return "";
                }
            }
        }
        else if(gender == Sex.F)
        {
            // Same table as the male branch with the prefixed names; keep both branches in step
            // when adding a model.
            if(spriteSlot == NPCSpriteSlot.BODY)
            {
                return "donna_body";
            }
            else if(spriteSlot == NPCSpriteSlot.ARMS)
            {
                switch (model)
                {
                    case NPCModel.PREZIOSO: return "donna_braccia_prezioso";
                    case NPCModel.RIBELLE: return "donna_braccia_ribelle";
                    case NPCModel.STRAVAGANTE: return "donna_braccia_stravagante";
                    case NPCModel.TRASANDATO: return "donna_braccia_trasandato";
                    default: return "";
                }
            }
            else if(spriteSlot == NPCSpriteSlot.CHEEKS)
            {
                switch (model)
                {
                    case NPCModel.PREZIOSO: return "donna_guance_prezioso";
                    case NPCModel.RIBELLE: return "donna_guance_ribelle";
                    case NPCModel.STRAVAGANTE: return "donna_guance_stravagante";
                    case NPCModel.TRASANDATO: return "donna_guance_trasandato";
                    default: return "";
                }
            }
            else if(spriteSlot == NPCSpriteSlot.DRESS)
            {
                switch (model)
                {
                    case NPCModel.NEUTRALE: return "donna_vestiti_neutro";
                    case NPCModel.PREZIOSO: return "donna_vestiti_prezioso";
                    case NPCModel.PROFESSIONALE: return "donna_vestiti_professionale";
                    case NPCModel.RIBELLE: return "donna_vestiti_ribelle";
                    case NPCModel.STRAVAGANTE: return "donna_vestiti_stravagante";
                    case NPCModel.TRASANDATO: return "donna_vestiti_trasandato";
                    default: return "";
                }
            }
            else if(spriteSlot == NPCSpriteSlot.EARS)
            {
                switch (model)
                {
                    case NPCModel.NEUTRALE: return "donna_orecchie_neutro";
                    case NPCModel.PREZIOSO: return "donna_orecchie_prezioso";
                    case NPCModel.RIBELLE: return "donna_orecchie_ribelle";
                    case NPCModel.STRAVAGANTE: return "donna_orecchie_stravagante";
                    case NPCModel.TRASANDATO: return "donna_orecchie_trasandato";
                    default: return "";
                }
            }
            else if(spriteSlot == NPCSpriteSlot.EYEBROWS)
            {
                switch (model)
                {
                    case NPCModel.NEUTRALE: return "donna_sopracciglia_neutro";
                    case NPCModel.PREZIOSO: return "donna_sopracciglia_prezioso";
                    case NPCModel.RIBELLE: return "donna_sopracciglia_ribelle";
                    case NPCModel.STRAVAGANTE: return "donna_sopracciglia_stravagante";
                    case NPCModel.TRASANDATO: return "donna_sopracciglia_trasandato";
                    default: return "";
                }
            }

            else if(spriteSlot == NPCSpriteSlot.EYES)
            {
                switch(model)
                {
                    case NPCModel.IMPAZIENTE: return "donna_occhi_impaziente";
                    case NPCModel.NEUTRALE: return "donna_occhi_neutro";
                    case NPCModel.PREZIOSO: return "donna_occhi_prezioso";
                    case NPCModel.PROFESSIONALE: return "donna_occhi_professionale";
                    case NPCModel.RIBELLE: return "donna_occhi_ribelle";
                    case NPCModel.STRAVAGANTE: return "donna_occhi_stravagante";
                    case NPCModel.TRASANDATO: return "donna_occhi_trasandato";
                    default: return "";
                }
            }
            else if(spriteSlot == NPCSpriteSlot.HAIR)
            {
                switch (model)
                {
                    case NPCModel.NEUTRALE: return "donna_capelli_neutro";
                    case NPCModel.PROFESSIONALE: return "donna_capelli_professionale";
                    case NPCModel.TRASANDATO: return "donna_capelli_trasandato";
                    case NPCModel.PREZIOSO: return "donna_capelli_prezioso";
                    case NPCModel.RIBELLE: return "donna_capelli_ribelle";
                    case NPCModel.STRAVAGANTE: return "donna_capelli_stravagante";
                    default: return "";
                }
            }
            else if(spriteSlot == NPCSpriteSlot.HANDS)
            {
                switch (model)
                {
                    case NPCModel.PROFESSIONALE: return "donna_mano_professionale";
                    case NPCModel.TRASANDATO: return "donna_mano_trasandato";
                    case NPCModel.PREZIOSO: return "donna_mano_prezioso";
                    case NPCModel.RIBELLE: return "donna_mano_ribelle";
                    case NPCModel.STRAVAGANTE: return "donna_mano_stravagante";
                    default: return "";
                }
            }
            else if(spriteSlot == NPCSpriteSlot.HAT)
            {
                switch (model)
                {
                    case NPCModel.TRASANDATO: return "donna_cappello_trasandato";
                    case NPCModel.PREZIOSO: return "donna_cappello_prezioso";
                    case NPCModel.RIBELLE: return "donna_cappello_ribelle";
                    case NPCModel.STRAVAGANTE: return "donna_cappello_stravagante";
                    default: return "";
                }
            }
            else if(spriteSlot == NPCSpriteSlot.MOUTH)
            {
                switch (model)
                {
                    case NPCModel.NEUTRALE: return "donna_bocca_neutro";
                    case NPCModel.TRASANDATO: return "donna_bocca_trasandato";
                    case NPCModel.PREZIOSO: return "donna_bocca_prezioso";
                    case NPCModel.RIBELLE: return "donna_bocca_ribelle";
                    case NPCModel.STRAVAGANTE: return "donna_bocca_stravagante";
                    default: return "";
                }
            }
            else if(spriteSlot == NPCSpriteSlot.NECK)
            {
                switch (model)
                {
                    case NPCModel.TRASANDATO: return "donna_collo_trasandato";
                    case NPCModel.PREZIOSO: return "donna_collo_prezioso";
                    case NPCModel.RIBELLE: return "donna_collo_ribelle";
                    case NPCModel.STRAVAGANTE: return "donna_collo_stravagante";
                    default: return "";
                }
            }
            else if(spriteSlot == NPCSpriteSlot.NOSE)
            {
                switch (model)
                {
                    case NPCModel.NEUTRALE: return "donna_naso_neutro";
                    case NPCModel.TRASANDATO: return "donna_naso_trasandato";
                    case NPCModel.PREZIOSO: return "donna_naso_prezioso";
                    case NPCModel.RIBELLE: return "donna_naso_ribelle";
                    default: return "";
                }
            }
            else if(spriteSlot == NPCSpriteSlot.SHOES)
            {
                switch (model)
                {
                    case NPCModel.NEUTRALE: return "donna_scarpe_neutro";
                    case NPCModel.PROFESSIONALE: return "donna_scarpe_professionale";
                    case NPCModel.TRASANDATO: return "donna_scarpe_trasandato";
                    case NPCModel.PREZIOSO: return "donna_scarpe_prezioso";
                    case NPCModel.RIBELLE: return "donna_scarpe_ribelle";
                    case NPCModel.STRAVAGANTE: return "donna_scarpe_stravagante";
                    default: return "";
                }
            }
        }
        // Reached for a sex other than M or F, or a slot missing from both chains.
        return "";
    }

    /// <summary>
    /// Fills npc.ModelPositions and npc.SpritePositions, both indexed by the slot enum value, from
    /// the NPC's traits; the random draws make each call give a new look, and slots dropped by the
    /// HAT/HAIR pairing are not written at all.
    /// </summary>
    public void setSpritePositions(NPC npc)
    {
        int competence = npc.Competence;
        int greed = npc.Greed;

        bool collector = npc.Collector;
        bool impatient = npc.Impatient;

        // A fresh copy for each NPC, so claiming slots never shrinks the master list.
        slotList = npcCompleteSlotList.ToList();

        NPCModel model;
        NPCSpriteSlot spriteSlot;
        int spritePosition;

        // The body is always neutral at index 0 and is taken out of the pool so no trait can claim
        // it; no sheet is loaded for it here.
        npc.ModelPositions[(int)NPCSpriteSlot.BODY] = NPCModel.NEUTRALE;
        npc.SpritePositions[(int)NPCSpriteSlot.BODY] = 0;
        slotList.Remove(NPCSpriteSlot.BODY);

        // Impatience is handled before the trait loops, so no later trait can take the eyes.
        if(impatient)
        {
            npc.ModelPositions[(int)NPCSpriteSlot.EYES] = NPCModel.IMPAZIENTE;
            npc.SpritePositions[(int)NPCSpriteSlot.EYES] = GetSpritePosition(npc.Generality.Sex, NPCSpriteSlot.EYES, NPCModel.IMPAZIENTE);
            slotList.Remove(NPCSpriteSlot.EYES);
        }

        // Each unit of competence claims one more slot: positive values use the professional model
        // and negative ones use the shabby one. For example, competence -2 runs twice with the
        // trasandato model, taking two slots other than NOSE, and the count goes -2, -1, 0.
        while(competence != 0)
        {
            spriteSlot = NPCSpriteSlot.BODY;
            bool increment = (competence > 0);
            model = GetNPCModel(NPCSkill.COMPETENCE, increment);
            spriteSlot = GetRandomSpriteSlotByNPCModel(model);
            spritePosition = GetSpritePosition(npc.Generality.Sex, spriteSlot, model);
            npc.ModelPositions[(int)spriteSlot] = model;
            npc.SpritePositions[(int)spriteSlot] = spritePosition;

            // Moves the counter one step toward zero from either side, so the loop ends for any
            // starting value; a large absolute value can use up every allowed slot.
            competence -= (increment)?1:-1;
            // Also drops the paired HAT or HAIR slot, so the next pick cannot land on it.
            RemoveSpriteSlot(spriteSlot);
        }

        // Runs at most once, since the flag is cleared inside; a collector gets exactly one
        // stravagante slot.
        while(collector)
        {
            model = GetNPCModel(NPCSkill.COLLECTOR);
            spriteSlot = GetRandomSpriteSlotByNPCModel(model);
            spritePosition = GetSpritePosition(npc.Generality.Sex, spriteSlot, model);
            npc.ModelPositions[(int)spriteSlot] = model;
            npc.SpritePositions[(int)spriteSlot] = spritePosition;

            collector = false;
            RemoveSpriteSlot(spriteSlot);
        }

        // Greed works like competence: positive values give prezioso and negative ones give
        // ribelle, and neither has an anticontext, so any remaining slot may be picked.
        while(greed != 0)
        {
            spriteSlot = NPCSpriteSlot.BODY;
            bool increment = (greed > 0);
            model = GetNPCModel(NPCSkill.GREED, increment);
            spriteSlot = GetRandomSpriteSlotByNPCModel(model);
            spritePosition = GetSpritePosition(npc.Generality.Sex, spriteSlot, model);
            npc.ModelPositions[(int)spriteSlot] = model;
            npc.SpritePositions[(int)spriteSlot] = spritePosition;

            greed -= (increment)?1:-1;
            RemoveSpriteSlot(spriteSlot);
        }

        //fill the remaining sprite slots
        for(int i=0; i<slotList.Count; i++)
        {
            // Whatever is left gets the neutral model, in Awake order; the hairColor chosen
            // earlier still applies to neutral cheeks, eyebrows, hair and mouth.
            spriteSlot = slotList.ElementAt(i);
            npc.ModelPositions[(int)spriteSlot] = NPCModel.NEUTRALE;
            npc.SpritePositions[(int)spriteSlot] = GetSpritePosition(npc.Generality.Sex, spriteSlot, NPCModel.NEUTRALE);
        }

        // Cleared so the next NPC draws its own shared index instead of reusing this one's.
        hairColor = -1;
    }

    /// <summary>
    /// Maps a trait and its sign to a model; increment only matters for competence and greed, and
    /// unknown traits fall back to impaziente.
    /// </summary>
    private NPCModel GetNPCModel(NPCSkill npcSkill, bool increment = true)
    {
        switch(npcSkill)
        {
            case NPCSkill.IMPATIENCE: return NPCModel.IMPAZIENTE;
            case NPCSkill.COMPETENCE: return (increment)?NPCModel.PROFESSIONALE:NPCModel.TRASANDATO; 
            case NPCSkill.GREED: return (increment)?NPCModel.PREZIOSO:NPCModel.RIBELLE;
            case NPCSkill.COLLECTOR: return NPCModel.STRAVAGANTE;
            default: return NPCModel.IMPAZIENTE;
        }
    }

    /// <summary>
    /// Neutral and impaziente get a new empty array, so they exclude no slot.
    /// </summary>
    private NPCSpriteSlot[] GetAnticontextByNPCModel(NPCModel model)
    {
        switch(model)
        {
            case NPCModel.PREZIOSO: return preciousAnticontext;
            case NPCModel.PROFESSIONALE: return professionalAnticontext;
            case NPCModel.RIBELLE: return rebelAnticontext;
            case NPCModel.STRAVAGANTE: return stravagantAnticontext;
            case NPCModel.TRASANDATO: return trasAnticontext;
            default: return new NPCSpriteSlot[]{};
        }
    }

    /// <summary>
    /// Picks uniformly among the slots still free for this NPC, minus those the model may not use;
    /// slotList itself is not changed here, and the caller removes the chosen slot.
    /// </summary>
    private NPCSpriteSlot GetRandomSpriteSlotByNPCModel(NPCModel model)
    {
        NPCSpriteSlot[] anticontext = GetAnticontextByNPCModel(model);

        List<NPCSpriteSlot> tmpSlotList = slotList.ToList();

        tmpSlotList.RemoveAll(x => anticontext.Contains(x));

        // Happens when every remaining slot is in the anticontext, such as a professional pick
        // when only HAT and NOSE are left; the error is logged and sent to analytics before the
        // pick below.
        if (tmpSlotList.Count == 0) {
            string errorMessage = "NpcRenderer - Error generating slot, empty list when subtracting anticontext";
            Debug.LogError(errorMessage);
            AnalyticsService.ReportError("NPC_REND", errorMessage);
        }

        // Integer Random.Range excludes its upper bound, so the index runs from 0 to Count - 1.
        return tmpSlotList.ElementAt(Random.Range(0, tmpSlotList.Count));
    }

    /// <summary>
    /// HAT and HAIR exclude each other: claiming either removes the other from the pool, so an NPC
    /// never gets both from traits or from the neutral fill.
    /// </summary>
    void RemoveSpriteSlot(NPCSpriteSlot spriteSlot)
    {
        slotList.Remove(spriteSlot);
        if(spriteSlot == NPCSpriteSlot.HAT && slotList.Contains(NPCSpriteSlot.HAIR))
        {
            slotList.Remove(NPCSpriteSlot.HAIR);
        }
        else if(spriteSlot == NPCSpriteSlot.HAIR && slotList.Contains(NPCSpriteSlot.HAT))
        {
            slotList.Remove(NPCSpriteSlot.HAT);
        }
    }

    /// <summary>
    /// Returns a random index into the sheet, or -1 when there is no sheet; for the four face and
    /// hair slots, the first call stores its index in hairColor and later calls reuse it. For
    /// example, if HAIR draws 3 from 5 sprites, a later MOUTH sheet of 4 also returns 3, while a
    /// CHEEKS sheet of 3 returns 0.
    /// </summary>
    public int GetSpritePosition(Sex gender, NPCSpriteSlot spriteSlot, NPCModel model)
    {
        int position;

        Sprite[] spriteArray = GetSpriteArray(gender, spriteSlot, model);
        if(spriteArray.Length == 0)
        {
            return -1;
        }

        // The draw happens even when the shared index is returned instead, so it still advances
        // Unity's random state.
        position = Random.Range(0, spriteArray.Length);


        if(spriteSlot == NPCSpriteSlot.CHEEKS 
            || spriteSlot == NPCSpriteSlot.EYEBROWS 
            || spriteSlot == NPCSpriteSlot.HAIR 
            || spriteSlot == NPCSpriteSlot.MOUTH)
        {
            // This first setter falls through to return its own random position.
            if(hairColor == -1)
            {
                hairColor = position;
            }
            else if(hairColor <= spriteArray.Length - 1)
            {
                return hairColor;
            }
            else
            {
                return 0;
            }

        }

        return position;

    }

    /// <summary>
    /// Returns the sprite at a stored position, loading the sheet if needed; it gives null for a -1
    /// position or when the combination has no sheet, which covers the -1 slots written by
    /// setSpritePositions.
    /// </summary>
    public Sprite GetSprite(Sex gender, NPCSpriteSlot spriteSlot, NPCModel model, int position)
    {
        Sprite[] spriteArray = GetSpriteArray(gender, spriteSlot, model);
        if(spriteArray.Count() > 0 && position != -1)
        {
            return spriteArray[position];
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Both sexes use body index 0, the same fixed value setSpritePositions writes; any other sex
    /// gives -1.
    /// </summary>
    private int GetBodySpritePosition(Sex sex)
    {
        switch(sex)
        {
            case Sex.M: return 0;
            case Sex.F: return 0;
            default: return -1;
        }
    }

    /// <summary>
    /// Drops every cached sheet and releases the list's spare capacity; later GetSpriteArray calls
    /// request the sheets from AssetBundleManager again.
    /// </summary>
    public void ClearSsList()
    {
        ssList.Clear();
        ssList.TrimExcess();
    }


}
