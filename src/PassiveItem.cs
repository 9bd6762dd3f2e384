using CodeStage.AntiCheat.ObscuredTypes;

public class PassiveItem : ItemBase
{
    public PassiveItems.eItemPassiveClasses PassiveClass;
    private int iPassiveEffects;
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

        this.iPassiveEffects = Extensions.ComponentExtensions.RandomIndex<string>(GetData().Descriptions);

        this.SlotIndices = new int[1] { -1 };
    }

    public PassiveItem(EncryptedReader mbrReader)
    {
        this.ItemType = eItemTypes.Passive;
        this.ActiveItemRef = null;
        this.PassiveItemRef = this;
        this.PotionItemRef = null;

        this.Weight = mbrReader.ReadObscuredFloat();
        this.PossessionState = mbrReader.ReadEnum<Item.eItemPossessionStates>();
        this.SlotIndices = new int[1] { -1 };
        for (int i = 0; i < this.SlotIndices.Length; i++)
        {
            this.SlotIndices[i] = mbrReader.ReadInt();
        }

        this.PassiveClass = mbrReader.ReadEnum<PassiveItems.eItemPassiveClasses>();
        this.m_PassiveItemData = PassiveItems.GetPassiveItem(this.PassiveClass);

        iPassiveEffects = mbrReader.ReadInt();

        int iPrimaryId = mbrReader.ReadInt();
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
        foreach (int val in this.SlotIndices)
        {
            mbwWriter.Write(val);
        }

        mbwWriter.Write(this.PassiveClass);
        mbwWriter.Write(this.iPassiveEffects);
        mbwWriter.Write(PrimaryPassiveLink != null ? PrimaryPassiveLink.Id : NoneId);
        mbwWriter.Write(SecondaryPassiveLink != null ? SecondaryPassiveLink.Id : NoneId);
    }

    public PassiveItemData GetData()
    {
        return this.m_PassiveItemData;
    }

    public override string GetName(bool bMarkUpgrade = false)
    {
        iPassiveEffects = GameUtils.ClampInt(iPassiveEffects, 0, GetData().Descriptions.Count - 1);
        if (Extensions.ComponentExtensions.IsEmpty<string>(GetData().Descriptions))
        {
            return "?";
        }
        return GetData().Descriptions[iPassiveEffects];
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
