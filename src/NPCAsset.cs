/*
 * Runs one customer figure in a shop queue whose positions go from 5 (outside) down to 0 (at the
 * counter). Inizialize stores the data and parks the figure at 5, and EnterShop draws it and sets
 * it to 4. From then on, Update asks the parent NPCQueue whether the figure may advance and
 * invokes the matching MoveTo method by name, while the Enter methods record each new position.
 * While the figure is idle away from the counter, a coroutine mirrors it at random intervals.
 * Render stores the scale and skin tint it picks back into the NPCAssetInfo, so later renders keep
 * the same look.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Rendering;

// NPCAsset populates the GameObject of type NPC
public class NPCAsset : MonoBehaviour
{
    public static float MIN_IMP_EYES_DELAY = 0.5f;
    public static float MAX_IMP_EYES_DELAY = 2.0f;

    public static float MIN_STAY_TIME = 0f;
    public static float MAX_STAY_TIME = 0.6f;

    private static float MIN_FLIPPING_TIME = 1.5f;
    private static float MAX_FLIPPING_TIME = 15f;

    private static float MIN_X_SCALE_MODIFIER = -0.1f;
    private static float MAX_X_SCALE_MODIFIER = 0.15f;

    private static float MIN_Y_SCALE_MODIFIER = -0.05f;
    private static float MAX_Y_SCALE_MODIFIER = 0.05f;

    /// <summary>
    /// Shared with callers through Info; Render writes the scale and skin colour into it.
    /// </summary>
    NPCAssetInfo info;

    bool imFirst = false;
    int actualPosition;

    bool flipping = false;
    /// <summary>
    /// True from the moment a move is scheduled until Stay runs, which stops Update from scheduling
    /// a second move.
    /// </summary>
    bool moving = false;

    void Update()
    {
        // Positions 5 and 0 are excluded, so an NPC waits for EnterShop before it queues and never
        // moves past the counter. The NPCQueue lookup runs only when the cheaper checks pass, and
        // it needs the NPC to sit under an NPCQueue in the hierarchy.
        if (!moving && actualPosition > 0 && actualPosition < 5 && gameObject.transform.GetComponentInParent<NPCQueue>().CanIGo(actualPosition))
        {
            moving = true;
            // The method name is built from the position: at 4 this invokes MoveTo3. The first NPC
            // moves with no delay; the others wait 0 to 0.6 seconds.
            Invoke("MoveTo" + (actualPosition - 1), imFirst ? 0f : Random.Range(MIN_STAY_TIME, MAX_STAY_TIME));
        }
            
    }

    void OnDestroy()
    {
        StopCoroutine(IEFlip());
    }

    public void Inizialize(NPCAssetInfo info)
    {
        this.info = info;
        // Position 5 is outside the range Update acts on, so nothing moves until EnterShop.
        this.actualPosition = 5;
    }

    void Render()
    {
        string spriteFolder = info.Npc.Generality.Sex == NPCSex.MAN ? "Appearance/Male/" : "Appearance/Female/";

        if (info.Npc.Type == NPCType.RECURRENT)
        {
            // Recurrent characters use one whole-body sprite named after their encounter and
            // return here. They skip the other slots, the impatient eyes, the scale and the skin
            // tint.
            gameObject.transform.Find(spriteFolder + "Body").GetComponent<SpriteRenderer>().sprite = AssetBundleManager.Instance.GetRecurrentCharacterSprite(info.Npc.EncounterNPC.ToString());
            return;
        }

        // Index i of ModelPositions and SpritePositions belongs to the i-th slot below, from BODY
        // at 0 to EARS at 13, so both arrays need at least 14 entries in this order.
        gameObject.transform.Find(spriteFolder + "Body").GetComponent<SpriteRenderer>().sprite = NPCRenderer.Instance.GetSprite(info.Npc.Generality.Sex, NPCSpriteSlot.BODY, info.Npc.ModelPositions[0], info.Npc.SpritePositions[0]);
        gameObject.transform.Find(spriteFolder + "Hair").GetComponent<SpriteRenderer>().sprite = NPCRenderer.Instance.GetSprite(info.Npc.Generality.Sex, NPCSpriteSlot.HAIR, info.Npc.ModelPositions[1], info.Npc.SpritePositions[1]);
        gameObject.transform.Find(spriteFolder + "Hat").GetComponent<SpriteRenderer>().sprite = NPCRenderer.Instance.GetSprite(info.Npc.Generality.Sex, NPCSpriteSlot.HAT, info.Npc.ModelPositions[2], info.Npc.SpritePositions[2]);
        gameObject.transform.Find(spriteFolder + "Eyebrows").GetComponent<SpriteRenderer>().sprite = NPCRenderer.Instance.GetSprite(info.Npc.Generality.Sex, NPCSpriteSlot.EYEBROWS, info.Npc.ModelPositions[3], info.Npc.SpritePositions[3]);
        gameObject.transform.Find(spriteFolder + "Eyes").GetComponent<SpriteRenderer>().sprite = NPCRenderer.Instance.GetSprite(info.Npc.Generality.Sex, NPCSpriteSlot.EYES, info.Npc.ModelPositions[4], info.Npc.SpritePositions[4]);
        gameObject.transform.Find(spriteFolder + "Nose").GetComponent<SpriteRenderer>().sprite = NPCRenderer.Instance.GetSprite(info.Npc.Generality.Sex, NPCSpriteSlot.NOSE, info.Npc.ModelPositions[5], info.Npc.SpritePositions[5]);
        gameObject.transform.Find(spriteFolder + "Cheeks").GetComponent<SpriteRenderer>().sprite = NPCRenderer.Instance.GetSprite(info.Npc.Generality.Sex, NPCSpriteSlot.CHEEKS, info.Npc.ModelPositions[6], info.Npc.SpritePositions[6]);
        gameObject.transform.Find(spriteFolder + "Mouth").GetComponent<SpriteRenderer>().sprite = NPCRenderer.Instance.GetSprite(info.Npc.Generality.Sex, NPCSpriteSlot.MOUTH, info.Npc.ModelPositions[7], info.Npc.SpritePositions[7]);
        gameObject.transform.Find(spriteFolder + "Neck").GetComponent<SpriteRenderer>().sprite = NPCRenderer.Instance.GetSprite(info.Npc.Generality.Sex, NPCSpriteSlot.NECK, info.Npc.ModelPositions[8], info.Npc.SpritePositions[8]);
        gameObject.transform.Find(spriteFolder + "Dress").GetComponent<SpriteRenderer>().sprite = NPCRenderer.Instance.GetSprite(info.Npc.Generality.Sex, NPCSpriteSlot.DRESS, info.Npc.ModelPositions[9], info.Npc.SpritePositions[9]);
        gameObject.transform.Find(spriteFolder + "Arms").GetComponent<SpriteRenderer>().sprite = NPCRenderer.Instance.GetSprite(info.Npc.Generality.Sex, NPCSpriteSlot.ARMS, info.Npc.ModelPositions[10], info.Npc.SpritePositions[10]);
        gameObject.transform.Find(spriteFolder + "Shoes").GetComponent<SpriteRenderer>().sprite = NPCRenderer.Instance.GetSprite(info.Npc.Generality.Sex, NPCSpriteSlot.SHOES, info.Npc.ModelPositions[11], info.Npc.SpritePositions[11]);
        gameObject.transform.Find(spriteFolder + "Hands").GetComponent<SpriteRenderer>().sprite = NPCRenderer.Instance.GetSprite(info.Npc.Generality.Sex, NPCSpriteSlot.HANDS, info.Npc.ModelPositions[12], info.Npc.SpritePositions[12]);
        gameObject.transform.Find(spriteFolder + "Ears").GetComponent<SpriteRenderer>().sprite = NPCRenderer.Instance.GetSprite(info.Npc.Generality.Sex, NPCSpriteSlot.EARS, info.Npc.ModelPositions[13], info.Npc.SpritePositions[13]);

        if (info.Npc.Impatient)
            Invoke("ChangeImpatientEyesSprite", Random.Range(MIN_IMP_EYES_DELAY, MAX_IMP_EYES_DELAY));

        // A scale of -1 on both axes means no size has been chosen yet. The offset is picked only
        // once: a base scale of 1 gives x between 0.9 and 1.15 and y between 0.95 and 1.05.
        if (info.ScaleX == -1 && info.ScaleY == -1)
        {
            info.ScaleX = gameObject.transform.Find("Appearance").transform.localScale.x + Random.Range(MIN_X_SCALE_MODIFIER, MAX_X_SCALE_MODIFIER);
            info.ScaleY = gameObject.transform.Find("Appearance").transform.localScale.y + Random.Range(MIN_Y_SCALE_MODIFIER, MAX_Y_SCALE_MODIFIER);
        }

        gameObject.transform.Find("Appearance").transform.localScale = new Vector3(info.ScaleX, info.ScaleY, 1f);

        // A fully transparent black colour counts as unset, so a tint is picked once and then
        // reused.
        if (info.SkinColor == new Color32(0, 0, 0, 0))
            info.SkinColor = GetSkinColor();

        // Only the skin slots are tinted; hair, clothes and face details keep their sprite
        // colours.
        gameObject.transform.Find(spriteFolder + "Body").GetComponent<SpriteRenderer>().color = info.SkinColor;
        gameObject.transform.Find(spriteFolder + "Nose").GetComponent<SpriteRenderer>().color = info.SkinColor;
        gameObject.transform.Find(spriteFolder + "Hands").GetComponent<SpriteRenderer>().color = info.SkinColor;
        gameObject.transform.Find(spriteFolder + "Ears").GetComponent<SpriteRenderer>().color = info.SkinColor;
    }

    Color GetSkinColor()
    {
        // The integer overload leaves out the upper bound, which gives ten equally likely values
        // from 1 to 10, each worth 10 percent.
        int pickedColor = Random.Range(1, 11);
        
        if (pickedColor <= 4)   // 40%
        {
            return new Color32(255, 255, 255, 255);     // White
        } else if (pickedColor <= 6) // 20%
        {
            return new Color32(253, 247, 158, 255);     // Yellow
        } else if (pickedColor == 7)    // 10%
        {
            return new Color32(227, 188, 118, 255);     // Rosa
        } else if (pickedColor == 8)    // 10%
        {
            return new Color32(191, 169, 129, 255);     // Abbronzato 1
        } else  // 20%
        {
            return new Color32(158, 140, 110, 255);     // Abbronzato 2
        }
    }

    void ChangeImpatientEyesSprite()
    {
        gameObject.transform.Find(info.Npc.Generality.Sex == NPCSex.MAN ? "Appearance/Male/Eyes" : "Appearance/Female/Eyes").GetComponent<SpriteRenderer>().sprite = NPCRenderer.Instance.GetSprite(info.Npc.Generality.Sex, NPCSpriteSlot.EYES, NPCModel.IMPAZIENTE, NPCRenderer.Instance.GetSpritePosition(info.Npc.Generality.Sex, NPCSpriteSlot.EYES, NPCModel.IMPAZIENTE));
        // Each call schedules the next one 0.5 to 2 seconds later.
        Invoke("ChangeImpatientEyesSprite", Random.Range(MIN_IMP_EYES_DELAY, MAX_IMP_EYES_DELAY));
    }

    // Animation manager ones

    public void EnterShop()
    {
        Render();
        GetComponent<Animator>().SetBool("EnterShop", true);
        // Setting 4 lets Update schedule MoveTo3 once the queue allows it.
        actualPosition = 4;
    }

    public void MoveTo3()
    {
        // Facing is reset to positive x before the walk, which undoes any idle mirroring.
        ResetFlip();
        GetComponent<Animator>().SetBool("MoveTo3", true);
    }

    public void MoveTo2()
    {
        ResetFlip();
        GetComponent<Animator>().SetBool("MoveTo2", true);
    }

    public void MoveTo1()
    {
        ResetFlip();
        GetComponent<Animator>().SetBool("MoveTo1", true);
    }

    public void MoveTo0()
    {
        ResetFlip();
        GetComponent<Animator>().SetBool("MoveTo0", true);
    }

    void Enter3()
    {
        // The next Update reads this value, so from 3 it would invoke MoveTo2.
        actualPosition = 3;
    }

    void Enter2()
    {
        actualPosition = 2;
    }

    void Enter1()
    {
        actualPosition = 1;
    }

    public void Enter0()
    {
        // At 0, Update stops scheduling moves, Stay no longer starts mirroring and KillFirst will
        // destroy the NPC.
        actualPosition = 0;
    }

    public void BeginSpeech()
    {
        gameObject.transform.GetComponentInParent<NPCQueue>().InitializeFirstNPC(this);
    }

    public void SkipQueueTo(int position)
    {
        // Jumps straight to a slot through an animator trigger. The position is set at once, so
        // Update carries on from the new slot.
        GetComponent<Animator>().SetTrigger("SkipQueueTo" + position);
        actualPosition = position;
        Render();

        // Mirrors the x scale that Render has just set.
        FlipWhileMoving();

        // Reaching 0 this way marks the NPC as first and hands it to the queue at once.
        if (position == 0)
        {
            imFirst = true;
            BeginSpeech();
        }
    }


    // ------- FLIP FUNCTION --------

    void Move()
    {
        moving = true;
        ResetFlip();
    }

    void Stay()
    {
        moving = false;
        // Idle mirroring runs only away from the counter.
        if (actualPosition > 0)
            Flip();
    }

    void FlipWhileMoving()
    {
        gameObject.transform.Find("Appearance").transform.localScale =
            new Vector3(-gameObject.transform.Find("Appearance").transform.localScale.x,
            gameObject.transform.Find("Appearance").transform.localScale.y, 1f);
    }

    void Flip()
    {
        // The flag keeps a single mirroring loop running even if Stay is called again in the
        // meantime.
        if (!flipping)
        {
            StartCoroutine(IEFlip());
        }
    }

    IEnumerator IEFlip()
    {
        flipping = true;
        float waitTime = Random.Range(MIN_FLIPPING_TIME, MAX_FLIPPING_TIME);
        yield return new WaitForSeconds(waitTime);
        flipping = false;
        // The flag is cleared before the check. If the NPC has started moving or reached the
        // counter, the loop ends and a later Stay can start a new one.
        if (!moving && actualPosition > 0)
        {
            transform.Find("Appearance").transform.localScale = 
                new Vector3(-transform.Find("Appearance").transform.localScale.x, 
                transform.Find("Appearance").transform.localScale.y, 1f);
            Flip();
        }
    }

    void ResetFlip()
    {
        // Mathf.Abs keeps the size chosen in Render and only restores the positive facing.
        gameObject.transform.Find("Appearance").transform.localScale =
            new Vector3(Mathf.Abs(gameObject.transform.Find("Appearance").transform.localScale.x),
            gameObject.transform.Find("Appearance").transform.localScale.y, 1f);
    }

    void PrimoPiano()
    {
        // A higher sorting order draws this NPC in front of sorting groups with lower values.
        GetComponent<SortingGroup>().sortingOrder = 7;
    }

    void KillFirst()
    {
        // Only the NPC at the counter is removed; at any other position the call does nothing.
        if (actualPosition == 0)
            Destroy(gameObject);
    }

    // ------- PROPERTIES --------
    public bool ImFirst { get => imFirst; set => imFirst = value; }
    public int ActualPosition => actualPosition;
    public NPCAssetInfo Info { get => info; set => info = value; }
}
