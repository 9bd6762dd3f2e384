/*
 * Abstract base for active, passive and potion items, holding their common fields and the entry
 * point for loading. Load reads the type tag that ActiveItem.Save and PotionItem.Save write first,
 * then passes the rest of the stream to the matching subclass constructor. An unknown tag returns
 * null, with only the tag consumed.
 */
using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public abstract class ItemBase
{
	// === Variables ===================================================================================================
	public ActiveItem ActiveItemRef;
	public PassiveItem PassiveItemRef;
	public PotionItem PotionItemRef;

    public eItemTypes ItemType;
    public ObscuredFloat Weight;

    public Item.eItemPossessionStates PossessionState;

    public int[] SpriteVariants;

    public abstract String GetName(Boolean bMarkUpgrade = false);
    public abstract void Save(EncryptedWriter mbwWriter);
    public abstract bool IsUnique();

	// Special Values
    protected static readonly int NoneId = -1;


    // === Functions ===================================================================================================
    public static ItemBase Load(EncryptedReader mbrReader)
    {
        eItemTypes eType = mbrReader.ReadEnum<eItemTypes>();

        switch (eType)
        {
            case eItemTypes.Active2:
                return new ActiveItem(mbrReader);
            case eItemTypes.Passive:
                return new PassiveItem(mbrReader);
            case eItemTypes.Potion:
                return new PotionItem(mbrReader);
            default:
                return null;
        }
    }
}
