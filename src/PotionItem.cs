/*
 * Stackable potion whose size chooses its display texts and its heal fraction, and whose Count is
 * shown in its name. Only the type tag, the size and Count are saved, so after loading, the
 * weight, possession state and sprite variants take the defaults set by the size constructor.
 */
using CodeStage.AntiCheat.ObscuredTypes;

public class PotionItem : ItemBase
{
    public ItemPotion.PotionSize Data;

    public int Count;

    // ----- Konstruktoren -------------------------------------------------------------------------------------------
    public PotionItem(ItemPotion.PotionSize type)
    {
        this.ItemType = eItemTypes.Potion;
        this.ActiveItemRef = null;
        this.PassiveItemRef = null;
        this.PotionItemRef = this;

        this.SpriteVariants = new int[3] { -1, -1, -1 };
        this.Weight = 1.0f;
        this.PossessionState = Item.eItemPossessionStates.OwnedByPlayer;

        this.Data = type;
        // A new stack starts at zero.
        this.Count = 0;
    }

    public PotionItem(EncryptedReader mbrReader)
        : this(mbrReader.ReadEnum<ItemPotion.PotionSize>())
    {
        // Runs the size constructor for the defaults, then reads Count, in the same order Save
        // writes them after the type tag.
        this.Count = mbrReader.ReadInt();
    }

    public override void Save(EncryptedWriter mbwWriter)
    {
        mbwWriter.Write(this.ItemType);
        mbwWriter.Write(this.Data);
        mbwWriter.Write(this.Count);
    }

    // ----- Functions -----------------------------------------------------------------------------------------------
    public override string GetName(bool bMarkUpgrade = false)
    {
        string sResult = string.Empty;

        // Small uses the small texts; every other size uses the big ones.
        if (Data == ItemPotion.PotionSize.Small)
        {
            sResult = Extensions.ComponentExtensions.ToDisplayText(this, EnumKey.Potion_Name_Small);
        }
        else
        {
            sResult = Extensions.ComponentExtensions.ToDisplayText(this, EnumKey.Potion_Name_Big);
        }

        // With Count 3, " x 3" is added after the localized name.
        sResult += " x " + Count;

        return sResult;
    }

    public string GetDescription()
    {
        if (Data == ItemPotion.PotionSize.Small)
        {
            return Extensions.ComponentExtensions.ToDisplayText(this, EnumKey.Potion_Description_Small);
        }
        else
        {
            return Extensions.ComponentExtensions.ToDisplayText(this, EnumKey.Potion_Description_Big);
        }
    }

    public string GetValues()
    {
        string sResult = string.Empty;

        if (Data == ItemPotion.PotionSize.Small)
        {
            sResult = Extensions.ComponentExtensions.ToDisplayText(this, EnumKey.Potion_Values_Small);
        }
        else
        {
            sResult = Extensions.ComponentExtensions.ToDisplayText(this, EnumKey.Potion_Values_Big);
        }

        // Every "*" in the values text becomes the heal amount as a percent; if FloatToPercent
        // turns 0.25 into 25, "*" becomes "25%".
        sResult = sResult.Replace("*", GameUtils.FloatToPercent(GetHealAmount()).ToString() + "%");

        return sResult;
    }

    public float GetHealAmount()
    {
        // The size's enum value indexes PotionHealFractions, so the array order must follow the
        // PotionSize order.
        return (float)GameBalance.PotionHealFractions[(int)Data];
    }

    public override bool IsUnique()
    {
        return false;
    }
}
