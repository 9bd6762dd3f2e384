/*
 * Holds one hero's identity, base attributes, equipment, skills and run record, and saves or
 * restores them in three blocks through EncryptedWriter and EncryptedReader. A new hero is built
 * from a class and a name index. A saved hero is rebuilt by the reader constructor, which reads
 * only the identity block; DeserializeStats and DeserializeSkills must then read their fields in
 * the same order as SerializeStats and SerializeSkills wrote them. Shapeshifters differ
 * throughout: instead of class data they use rolled attribute gains and two chosen skills, and
 * these are written and read only when the class is Shapeshifter.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Extensions;
using UnityEngine;

public class HeroProfile
{
    public static readonly int MaxNameLength = 10;

    private HeroStats heroData;

    public GameEnums.eHeroesClasses HeroClass;
    /// <summary>
    /// Used as an index into ClassDataTable.HeroOrigins[4] for Shapeshifters and into
    /// heroData.Names otherwise, and also returned as the tier by GetTier.
    /// </summary>
    ObscuredInt _nameIndex;
    string _name;

    public Equipment[] ClassBonuses;
    public string[] Notes;

    public ObscuredInt Level;
    public ObscuredInt Experience;
    public ObscuredInt BaseStamina;
    public ObscuredInt BaseMana;

    /// <summary>
    /// Health keeps its value as text in slot 1 of this array.
    /// </summary>
    ObscuredString[] _strs = new ObscuredString[3];

    public ObscuredInt AttributePoints;

    /// <summary>
    /// One list per hero text group, holding the shuffled line indices not yet shown; with ten
    /// lists, eHeroTexts values must stay below 10.
    /// </summary>
    List<int>[] _cacheTextsIdForHero;
    /// <summary>
    /// Set only for Shapeshifters: one gain per eHeroAttributes value in enum order, returned by
    /// GetAttribute.
    /// </summary>
    List<int> _attributeGains;
    public List<ActiveItems.eItemActiveClasses> ActiveSkills;

    public ObscuredInt Life, Strength, Intelligence, Dexterity, Faith, DeathCount;

    public int TurnsSurvived;

    public DungeonRegistry.eDungeons Dungeon;

    public MonsterDatabase.MonsterId KilledBy;

    public eStatusEffects StatusEffect;

    public int DamageDealt;
    public int DamageReceived;
    public int HealDealt;
    public int KillCount;
    public int SkillsUsed;

    public ActiveItem[] ActiveEquipment = new ActiveItem[2];

    /// <summary>
    /// One slot per passive item type, indexed by the eItemPassiveTypes value.
    /// </summary>
    public PassiveItem[] Accessories = new PassiveItem[(int)eItemPassiveTypes.COUNT];

    public WeakActiveItem[] SkillSlots = new WeakActiveItem[2];

    public HeroProfile(GameEnums.eHeroesClasses _heroClass, int _nameIndex)
    {
        BaseStamina = 83;
        BaseMana = 112;
        InitTextCache();

        HeroClass = _heroClass;
        heroData = GameEnums.GetHeroStats(HeroClass);
        this._nameIndex = _nameIndex;
        _name = string.Empty;

        DeathCount = 0;
        TurnsSurvived = 0;

        // COUNT lies outside the real dungeon values and marks that no dungeon is recorded yet.
        Dungeon = DungeonRegistry.eDungeons.COUNT;
        KilledBy = MonsterDatabase.MonsterId.None;
        StatusEffect = eStatusEffects.None;

        DamageDealt = 0;
        DamageReceived = 0;
        HealDealt = 0;
        KillCount = 0;
        SkillsUsed = 0;

        if (IsShapeshifter())
        {
            // Each row spreads 7 extra points over the five attributes, e.g. 4+2+1 or 5+1+1, so
            // every roll totals the same.
            int[][] attributeGainPool = new int[][]
            {
                new int[] { 7, 0, 0, 0, 0 },
                new int[] { 6, 1, 0, 0, 0 },
                new int[] { 5, 2, 0, 0, 0 },
                new int[] { 5, 1, 1, 0, 0 },
                new int[] { 4, 3, 0, 0, 0 },
                new int[] { 4, 2, 1, 0, 0 },
                new int[] { 4, 1, 1, 1, 0 }
            };
            int pick = ComponentExtensions.RandomIndex<int[]>(attributeGainPool);

            _attributeGains = new List<int>();
            for (int i = 0; i < (int)eHeroAttributes.COUNT; i++)
            {
                // Each attribute gets 1 base point plus its share, so row {5,1,1,0,0} gives
                // 6,2,2,1,1 (total 12) before shuffling; rows have five entries, so
                // eHeroAttributes.COUNT must not exceed 5.
                _attributeGains.Add(1 + attributeGainPool[pick][i]);
            }
            // Shuffling moves the large gain onto a random attribute instead of always the first
            // one.
            ComponentExtensions.Shuffle<int>(_attributeGains);

            ActiveSkills = new List<ActiveItems.eItemActiveClasses>();
            ActiveSkills.Add(ActiveItems.eItemActiveClasses.Skill_Shapeshifter_1_RandomOne);
            ActiveSkills.Add(ActiveItems.eItemActiveClasses.Skill_Shapeshifter_2_RandomTwo);
        }

        // Runs after the Shapeshifter block because GetSkillClass reads ActiveSkills for that
        // class.
        for (int i = 0; i < SkillSlots.Length; i++)
        {
            SkillSlots[i] = new WeakActiveItem(GetSkillClass(i));
        }
    }

    /// <summary>
    /// Reads the identity block in SerializeIdentity's order: class, name index, name, then the
    /// Shapeshifter gains; stats and skills stay at their defaults until the Deserialize methods
    /// run.
    /// </summary>
    public HeroProfile(EncryptedReader _repository)
    {
        _strs = new ObscuredString[3];
        InitTextCache();

        HeroClass = _repository.ReadEnum<GameEnums.eHeroesClasses>();
        heroData = GameEnums.GetHeroStats(HeroClass);

        _nameIndex = _repository.ReadObscuredInt();

        // Saves older than version 12 hold no custom name, so the hero falls back to its generated
        // name.
        if (_repository.SaveVersion >= 12)
        {
            _name = _repository.ReadString();
        }
        else
        {
            _name = string.Empty;
        }

        if (IsShapeshifter())
        {
            _attributeGains = new List<int>();

            for (int i = 0; i < (int)eHeroAttributes.COUNT; i++)
            {
                _attributeGains.Add(_repository.ReadInt());
            }
        }
    }

    /// <summary>
    /// Health must be set before it is read, because the getter parses slot 1 of _strs, which
    /// starts empty.
    /// </summary>
    public ObscuredInt Health
    {
        get { return int.Parse(_strs[1]); }
        set { _strs[1] = value.ToString(); }
    }

    /// <summary>
    /// Shapeshifters take the skill from ActiveSkills. Other classes scan every enum value for a
    /// Skill whose name has the class name as its second underscore part and index+1 as its third,
    /// e.g. index 0 for Alchemist matches Skill_Alchemist_1_RedPotion. COUNT is returned when
    /// nothing matches.
    /// </summary>
    private ActiveItems.eItemActiveClasses GetSkillClass(int index)
    {
        if (IsShapeshifter())
        {
            return ActiveSkills[index];
        }
        else
        {
            for (int i = 0; i < (int)ActiveItems.eItemActiveClasses.COUNT; i++)
            {
                ActiveItems.eItemActiveClasses tempEnum = (ActiveItems.eItemActiveClasses)i;
                if (ActiveItems.GetActiveItemType(tempEnum) == eItemActiveTypes.Skill && tempEnum.ToString().Split('_')[1].Equals(HeroClass.ToString()))
                {
                    if (tempEnum.ToString().Split('_')[2].Equals((index + 1).ToString()))
                    {
                        return tempEnum;
                    }
                }
            }
        }

        return ActiveItems.eItemActiveClasses.COUNT;
    }

    public HeroStats GetStats()
    {
        return heroData;
    }

    /// <summary>
    /// The field order must match the reader constructor; the name is always written, which is why
    /// that constructor reads it on save version 12 and later.
    /// </summary>
    public void SerializeIdentity(EncryptedWriter writer)
    {
        writer.Write(HeroClass);
        writer.Write((int)_nameIndex);
        writer.WriteString(_name);
        if (IsShapeshifter())
        {
            for (int i = 0; i < (int)eHeroAttributes.COUNT; i++)
            {
                writer.Write(_attributeGains[i]);
            }
        }
    }

    public void SerializeStats(EncryptedWriter writer)
    {
        writer.Write((int)Level);
        writer.Write((int)Experience);
        writer.Write((int)AttributePoints);

        // Each slot writes a presence flag first; DeserializeStats reads it with ReadBool and
        // loads an item only when it is set.
        for (int i = 0; i < ActiveEquipment.Length; i++)
        {
            if (writer.WriteIsNotNull(ActiveEquipment[i]))
            {
                ActiveEquipment[i].Save(writer);
            }
        }

        for (int i = 0; i < Accessories.Length; i++)
        {
            if (writer.WriteIsNotNull(Accessories[i]))
            {
                Accessories[i].Save(writer);
            }
        }

        writer.Write((int)Life);
        writer.Write((int)Strength);
        writer.Write((int)Intelligence);
        writer.Write((int)Dexterity);
        writer.Write((int)Faith);
        writer.Write((int)DeathCount);
        writer.Write(TurnsSurvived);
        writer.Write(Dungeon);
        writer.Write(KilledBy);
        writer.Write(StatusEffect);
    }

    /// <summary>
    /// Health comes first, then the Shapeshifter skill ids, which must precede the slots because
    /// DeserializeSkills needs them to rebuild each slot.
    /// </summary>
    public void SerializeSkills(EncryptedWriter writer)
    {
        writer.Write((int)Health);
        if (IsShapeshifter())
        {
            writer.Write(ActiveSkills[0]);
            writer.Write(ActiveSkills[1]);
        }
        for (int i = 0; i < SkillSlots.Length; i++)
        {
            SkillSlots[i].Save(writer);
        }
        writer.Write(DamageDealt);
        writer.Write(DamageReceived);
        writer.Write(HealDealt);
        writer.Write(KillCount);
        writer.Write(SkillsUsed);
    }

    public void DeserializeStats(EncryptedReader repository)
    {
        Level = repository.ReadObscuredInt();
        Experience = repository.ReadObscuredInt();
        AttributePoints = repository.ReadObscuredInt();

        // Slots flagged empty in the save are skipped and keep whatever they held before.
        for (int i = 0; i < ActiveEquipment.Length; i++)
        {
            if (repository.ReadBool())
            {
                ActiveEquipment[i] = ItemBase.Load(repository).ActiveItemRef;
            }
        }

        for (int i = 0; i < Accessories.Length; i++)
        {
            if (repository.ReadBool())
            {
                Accessories[i] = ItemBase.Load(repository).PassiveItemRef;
            }
        }

        Life = repository.ReadObscuredInt();
        Strength = repository.ReadObscuredInt();
        Intelligence = repository.ReadObscuredInt();
        Dexterity = repository.ReadObscuredInt();
        Faith = repository.ReadObscuredInt();

        repository.ReadObscuredInt(ref DeathCount);
        repository.ReadInt(ref TurnsSurvived);
        repository.ReadEnum<DungeonRegistry.eDungeons>(ref Dungeon);
        repository.ReadEnum<MonsterDatabase.MonsterId>(ref KilledBy);
        repository.ReadEnum<eStatusEffects>(ref StatusEffect);
    }

    public void DeserializeSkills(EncryptedReader repository)
    {
        Health = repository.ReadObscuredInt();

        if (IsShapeshifter())
        {
            // ActiveSkills is rebuilt before the slot loop because GetSkillClass reads it for
            // Shapeshifters.
            ActiveSkills = new List<ActiveItems.eItemActiveClasses>();
            ActiveSkills.Add(repository.ReadEnum<ActiveItems.eItemActiveClasses>());
            ActiveSkills.Add(repository.ReadEnum<ActiveItems.eItemActiveClasses>());
        }

        for (int i = 0; i < SkillSlots.Length; i++)
        {
            SkillSlots[i] = new WeakActiveItem(GetSkillClass(i), repository);
        }

        repository.ReadInt(ref DamageDealt);
        repository.ReadInt(ref DamageReceived);
        repository.ReadInt(ref HealDealt);
        repository.ReadInt(ref KillCount);
        repository.ReadInt(ref SkillsUsed);
    }

    public string GetClassName()
    {
        return heroData.Title;
    }

    public string GetRaceName()
    {
        return TextTable.GetRaceName(heroData.Race);
    }

    /// <summary>
    /// Capitalises the first letter of the origin's HeroType and appends "ly", e.g. "wolf" becomes
    /// "Wolfly".
    /// </summary>
    public static string GetShapeshifterName(int nameIndex)
    {
        string heroType = ClassDataTable.HeroOrigins[4][nameIndex].HeroType;
        return heroType[0].ToString().ToUpper() + heroType.Substring(1) + "ly";
    }

    /// <summary>
    /// Trims first and then cuts to MaxNameLength, so "  Bartholomew " becomes "Bartholome".
    /// </summary>
    public void SetCustomName(string name)
    {
        _name = name.Trim();
        if (_name.Length > MaxNameLength)
            _name = _name.Substring(0, MaxNameLength);
    }

    /// <summary>
    /// Order: a custom name wins, then the Shapeshifter name, then the class name list.
    /// </summary>
    public string GetDisplayName()
    {
        if (_name != string.Empty)
            return _name;

        if (IsShapeshifter())
            return HeroProfile.GetShapeshifterName((int)this._nameIndex);

        // The clamped index is stored back, so GetTier later returns it, e.g. index 7 with five
        // names becomes 4.
        _nameIndex = GameUtils.ClampInt((int)_nameIndex, 0, heroData.Names.Count - 1);
        return heroData.Names[(int)this._nameIndex];
    }

    public int GetTier()
    {
        return (int)_nameIndex;
    }

    public string GetCustomName()
    {
        return _name;
    }

    public bool IsShapeshifter()
    {
        return HeroClass == GameEnums.eHeroesClasses.Shapeshifter;
    }

    /// <summary>
    /// Shapeshifters return their rolled gains; other classes return fixed class values, and any
    /// attribute outside the five cases gives 0.
    /// </summary>
    public int GetAttribute(eHeroAttributes attribute)
    {
        if (IsShapeshifter())
        {
            return _attributeGains[(int)attribute];
        }

        switch (attribute)
        {
            case eHeroAttributes.LIF:
                return heroData.Life;
            case eHeroAttributes.FAI:
                return heroData.Faith;
            case eHeroAttributes.DEX:
                return heroData.Dexterity;
            case eHeroAttributes.STR:
                return heroData.Strength;
            case eHeroAttributes.INT:
                return heroData.Intelligence;
        }
        return 0;
    }

    /// <summary>
    /// Draws from Skill_Alchemist_1_RedPotion up to COUNT and retries while the draw is COUNT or
    /// already sits in either skill slot. The result goes into ActiveSkills[index] only; SkillSlots
    /// is left unchanged.
    /// </summary>
    public ActiveItems.eItemActiveClasses RollSkillClass(int index)
    {
        ActiveItems.eItemActiveClasses activeClass = ActiveItems.eItemActiveClasses.COUNT;
        while (activeClass == ActiveItems.eItemActiveClasses.COUNT)
        {
            activeClass = (ActiveItems.eItemActiveClasses)RandomSource.RangeInt((int)ActiveItems.eItemActiveClasses.Skill_Alchemist_1_RedPotion, (int)ActiveItems.eItemActiveClasses.COUNT);
            if (activeClass == SkillSlots[0].ActiveClass || activeClass == SkillSlots[1].ActiveClass) //Do Not Allow Duplicates
            {
                activeClass = ActiveItems.eItemActiveClasses.COUNT;
            }
        }

        ActiveSkills[index] = activeClass;
        return activeClass;
    }

    private void InitTextCache()
    {
        _cacheTextsIdForHero = new List<int>[10];
        for (int i = 0; i < _cacheTextsIdForHero.Length; i++)
        {
            _cacheTextsIdForHero[i] = new List<int>();
        }
    }

    public string GetRandomText(GameEnums.eHeroTexts text)
    {
        int index = (int)text;
        if (IsShapeshifter())
        {
            // Shapeshifters borrow lines from a random class below Shapeshifter, picked freely, so
            // repeats can happen.
            GameEnums.eHeroesClasses random = (GameEnums.eHeroesClasses)RandomSource.RangeInt(0, (int)GameEnums.eHeroesClasses.Shapeshifter);

            return ComponentExtensions.PickRandom<string>(GameEnums.GetHeroStats(random).TextGroups[index]);
        }

        // Works like a shuffle bag: an empty list is refilled with every line index of the group
        // and shuffled, and each call pops one. For a group of three lines, three calls give three
        // different lines and the fourth call refills the list.
        if (ComponentExtensions.IsEmpty<int>(_cacheTextsIdForHero[index]))
        {
            for (int i = 0; i < heroData.TextGroups[index].Count; i++)
            {
                _cacheTextsIdForHero[index].Add(i);
            }

            ComponentExtensions.Shuffle<int>(_cacheTextsIdForHero[index]);
        }

        return heroData.TextGroups[index][ComponentExtensions.PopLast<int>(_cacheTextsIdForHero[index])];
    }
}
