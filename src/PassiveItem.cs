/*
 * Represents one owned passive item that points at shared PassiveItemData from the PassiveItems
 * table. It also remembers which of that data's descriptions it shows as its name. It is either
 * created fresh, with a random description index, or rebuilt from an EncryptedReader. Save writes
 * a leading item type and then the same fields in the same order the reading constructor consumes
 * them. Both construction paths need PassiveItems.Load to have run first.
 */
using CodeStage.AntiCheat.ObscuredTypes;

public class PassiveItem : ItemBase
{
    public PassiveItems.eItemPassiveClasses PassiveClass;
    private int m_NameIndex;
    public HeroData PrimaryPassiveLink;
    public MonsterData SecondaryPassiveLink;
    private PassiveItemData m_PassiveItemData;

    public PassiveItem(PassiveItems.eItemPassiveClasses type, float weight)
    {
        this.ItemType = eItemTypes.Passive;
        this.ActiveItemRef = null;
        this.PassiveItemRef = this;
        this.PotionItemRef = null;

        this.PassiveClass = type;
        this.m_PassiveItemData = PassiveItems.GetPassiveItem(this.PassiveClass);
        this.Weight = weight;
        this.PossessionState = Item.eItemPossessionStates.OwnedByPlayer;

        // Picks the description used as the name at random. The index is saved so the name stays
        // the same after a reload.
        this.m_NameIndex = Extensions.ComponentExtensions.RandomIndex<string>(GetData().Descriptions);

        this.SpriteVariants = new int[1] { -1 };
    }

    public PassiveItem(EncryptedReader mbrReader)
    {
        this.ItemType = eItemTypes.Passive;
        this.ActiveItemRef = null;
        this.PassiveItemRef = this;
        this.PotionItemRef = null;

        // Field order here must mirror Save. The item type that Save writes first is not read
        // here, so it must already be consumed before this constructor runs.
        this.Weight = mbrReader.ReadObscuredFloat();
        this.PossessionState = mbrReader.ReadEnum<Item.eItemPossessionStates>();
        // There is one sprite variant slot, so exactly one int is read, matching the single value
        // Save writes.
        this.SpriteVariants = new int[1] { -1 };
        for (int i = 0; i < this.SpriteVariants.Length; i++)
        {
            this.SpriteVariants[i] = mbrReader.ReadInt();
        }

        this.PassiveClass = mbrReader.ReadEnum<PassiveItems.eItemPassiveClasses>();
        this.m_PassiveItemData = PassiveItems.GetPassiveItem(this.PassiveClass);

        m_NameIndex = mbrReader.ReadInt();

        int iPrimaryId = mbrReader.ReadInt();
        // Negative ids mean there is no link. Save writes NoneId when a link is missing.
        if (iPrimaryId >= 0)
        {
            PrimaryPassiveLink = ItemDatabase.GetHeroData(iPrimaryId);
        }
        else
        {
            PrimaryPassiveLink = null;
        }

        int iSecondaryId = mbrReader.ReadInt();
        if (iSecondaryId >= 0)
        {
            SecondaryPassiveLink = ItemDatabase.GetMonsterData(iSecondaryId);
        }
        else
        {
            SecondaryPassiveLink = null;
        }
    }

    public override void Save(EncryptedWriter mbwWriter)
    {
        mbwWriter.Write(this.ItemType);
        mbwWriter.Write(this.Weight);
        mbwWriter.Write(this.PossessionState);
        foreach (int val in this.SpriteVariants)
        {
            mbwWriter.Write(val);
        }

        mbwWriter.Write(this.PassiveClass);
        mbwWriter.Write(this.m_NameIndex);
        mbwWriter.Write(PrimaryPassiveLink != null ? PrimaryPassiveLink.Id : NoneId);
        mbwWriter.Write(SecondaryPassiveLink != null ? SecondaryPassiveLink.Id : NoneId);
    }

    public PassiveItemData GetData()
    {
        return this.m_PassiveItemData;
    }

    /// <summary>
    /// Clamps the stored index into range and writes it back, so index 5 with three descriptions
    /// becomes 2. An empty description list returns "?".
    /// </summary>
    public override string GetName(bool bMarkUpgrade = false)
    {
        m_NameIndex = GameUtils.ClampInt(m_NameIndex, 0, GetData().Descriptions.Count - 1);
        if (Extensions.ComponentExtensions.IsEmpty<string>(GetData().Descriptions))
        {
            return "?";
        }
        return GetData().Descriptions[m_NameIndex];
    }

    public eItemPassiveTypes GetPassiveType()
    {
        return PassiveItems.GetPassiveItemType(PassiveClass);
    }

    public override bool IsUnique()
    {
        return PassiveItems.IsUnique(PassiveClass);
    }
}
