/*
 * Plain data holder that pairs an NPC sex, slot and model with their sprites.
 */
using MovementEffects;
using UnityEngine;

public class SpriteSheet
{
    public Sex gender;
    public NPCSpriteSlot slot;
    public NPCModel model;
    public Sprite[] spriteSheet;
}
