using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Extensions;
using UnityEngine;

public class HeroProfile
{
    public static readonly int MaxNameLength = 10;

    private HeroStats heroData;

    public GameEnums.eHeroesClasses HeroClass;
    ObscuredInt _heroIndex;
    string _name;

    public Equipment[] Equipments;
    public string[] Notes;

    public ObscuredInt Health;
    public ObscuredInt Mana;
    public ObscuredInt BaseStamina;
    public ObscuredInt BaseMana;

    ObscuredString[] _strs = new ObscuredString[3];

    public ObscuredInt Experience;

    List<int>[] _cacheTextsIdForHero;
    List<int> _potionDropChances;
    public List<ActiveItems.eItemActiveClasses> ActiveSkills;

    public ObscuredInt Defense, Speed, Luck, Agility, Wisdom, Rebirths;

    public int BonusPoints;

    public DungeonRegistry.eDungeons Dungeon;

    public MonsterDatabase.MonsterId Element;

    public eStatusEffects StatusEffect;

    public int HealthBonus;
    public int ManaBonus;
    public int SpeedBonus;
    public int DefenseBonus;
    public int LuckBonus;

    public ActiveItem[] ActiveEquipment = new ActiveItem[2];

    public PassiveItem[] Accessories = new PassiveItem[3];

    public WeakActiveItem[] SkillSlots = new WeakActiveItem[2];

    public HeroProfile(GameEnums.eHeroesClasses _heroClass, int _heroIndex)
    {
        BaseStamina = 83;
        BaseMana = 112;
        InitTextCache();

        HeroClass = _heroClass;
        heroData = GameEnums.GetHeroStats(HeroClass);
        this._heroIndex = _heroIndex;
        _name = string.Empty;

        Rebirths = 0;
        BonusPoints = 0;

        Dungeon = DungeonRegistry.eDungeons.COUNT;
        Element = MonsterDatabase.MonsterId.None;
        StatusEffect = eStatusEffects.None;

        HealthBonus = 0;
        ManaBonus = 0;
        SpeedBonus = 0;
        DefenseBonus = 0;
        LuckBonus = 0;

        if (IsShapeshifter())
        {
            int[][] potionDropChancesPool = new int[][]
            {
                new int[] { 7, 0, 0, 0, 0 },
                new int[] { 6, 1, 0, 0, 0 },
                new int[] { 5, 2, 0, 0, 0 },
                new int[] { 5, 1, 1, 0, 0 },
                new int[] { 4, 3, 0, 0, 0 },
                new int[] { 4, 2, 1, 0, 0 },
                new int[] { 4, 1, 1, 1, 0 }
            };
            int pick = ComponentExtensions.RandomIndex<int[]>(potionDropChancesPool);

            _potionDropChances = new List<int>();
            for (int i = 0; i < 5; i++)
            {
                _potionDropChances.Add(1 + potionDropChancesPool[pick][i]);
            }
            ComponentExtensions.Shuffle<int>(_potionDropChances);

            ActiveSkills = new List<ActiveItems.eItemActiveClasses>();
            ActiveSkills.Add(ActiveItems.eItemActiveClasses.Skill_Shapeshifter_1_RandomOne);
            ActiveSkills.Add(ActiveItems.eItemActiveClasses.Skill_Shapeshifter_2_RandomTwo);
        }

        for (int i = 0; i < SkillSlots.Length; i++)
        {
            SkillSlots[i] = new WeakActiveItem(GetSkillClass(i));
        }
    }

    public HeroProfile(EncryptedReader _repository)
    {
        _strs = new ObscuredString[3];
        InitTextCache();

        HeroClass = _repository.ReadEnum<GameEnums.eHeroesClasses>();
        heroData = GameEnums.GetHeroStats(HeroClass);

        _heroIndex = _repository.ReadObscuredInt();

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
            _potionDropChances = new List<int>();

            for (int i = 0; i < 5; i++)
            {
                _potionDropChances.Add(_repository.ReadInt());
            }
        }
    }

    public ObscuredInt Level
    {
        get { return int.Parse(_strs[1]); }
        set { _strs[1] = value.ToString(); }
    }

    private ActiveItems.eItemActiveClasses GetSkillClass(int index)
    {
        if (IsShapeshifter())
        {
            return ActiveSkills[index];
        }
        else
        {
            for (int i = 0; i < 116; i++)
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

    public void SerializeIdentity(EncryptedWriter writer)
    {
        writer.Write((System.Enum)HeroClass);
        writer.Write((int)_heroIndex);
        writer.WriteString(_name);
        if (IsShapeshifter())
        {
            for (int i = 0; i < 5; i++)
            {
                writer.Write(_potionDropChances[i]);
            }
        }
    }

    public void SerializeStats(EncryptedWriter writer)
    {
        writer.Write((int)Health);
        writer.Write((int)Mana);
        writer.Write((int)Experience);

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

        writer.Write((int)Defense);
        writer.Write((int)Speed);
        writer.Write((int)Luck);
        writer.Write((int)Agility);
        writer.Write((int)Wisdom);
        writer.Write((int)Rebirths);
        writer.Write(BonusPoints);
        writer.Write((System.Enum)Dungeon);
        writer.Write((System.Enum)Element);
        writer.Write((System.Enum)StatusEffect);
    }

    public void SerializeSkills(EncryptedWriter writer)
    {
        writer.Write((int)Level);
        if (IsShapeshifter())
        {
            writer.Write((System.Enum)ActiveSkills[0]);
            writer.Write((System.Enum)ActiveSkills[1]);
        }
        for (int i = 0; i < SkillSlots.Length; i++)
        {
            SkillSlots[i].Save(writer);
        }
        writer.Write(HealthBonus);
        writer.Write(ManaBonus);
        writer.Write(SpeedBonus);
        writer.Write(DefenseBonus);
        writer.Write(LuckBonus);
    }

    public void DeserializeStats(EncryptedReader repository)
    {
        Health = repository.ReadObscuredInt();
        Mana = repository.ReadObscuredInt();
        Experience = repository.ReadObscuredInt();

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

        Defense = repository.ReadObscuredInt();
        Speed = repository.ReadObscuredInt();
        Luck = repository.ReadObscuredInt();
        Agility = repository.ReadObscuredInt();
        Wisdom = repository.ReadObscuredInt();

        repository.ReadObscuredInt(ref Rebirths);
        repository.ReadInt(ref BonusPoints);
        repository.ReadEnum<DungeonRegistry.eDungeons>(ref Dungeon);
        repository.ReadEnum<MonsterDatabase.MonsterId>(ref Element);
        repository.ReadEnum<eStatusEffects>(ref StatusEffect);
    }

    public void DeserializeSkills(EncryptedReader repository)
    {
        Level = repository.ReadObscuredInt();

        if (IsShapeshifter())
        {
            ActiveSkills = new List<ActiveItems.eItemActiveClasses>();
            ActiveSkills.Add(repository.ReadEnum<ActiveItems.eItemActiveClasses>());
            ActiveSkills.Add(repository.ReadEnum<ActiveItems.eItemActiveClasses>());
        }

        for (int i = 0; i < SkillSlots.Length; i++)
        {
            SkillSlots[i] = new WeakActiveItem(GetSkillClass(i), repository);
        }

        repository.ReadInt(ref HealthBonus);
        repository.ReadInt(ref ManaBonus);
        repository.ReadInt(ref SpeedBonus);
        repository.ReadInt(ref DefenseBonus);
        repository.ReadInt(ref LuckBonus);
    }

    public string GetHeroName()
    {
        return heroData.Title;
    }

    public string GetLocalizedName()
    {
        return TextTable.GetRaceName(heroData.Race);
    }

    public static string GetClassAdverb(int heroIndex)
    {
        string heroType = ClassDataTable.HeroOrigins[4][heroIndex].HeroType;
        return heroType[0].ToString().ToUpper() + heroType.Substring(1) + "ly";
    }

    public void SetCustomName(string name)
    {
        _name = name.Trim();
        if (_name.Length > MaxNameLength)
            _name = _name.Substring(0, MaxNameLength);
    }

    public string GetDisplayName()
    {
        if (_name != string.Empty)
            return _name;

        if (IsShapeshifter())
            return HeroProfile.GetClassAdverb((int)this._heroIndex);

        _heroIndex = GameUtils.ClampInt((int)_heroIndex, 0, heroData.Skills.Count - 1);
        return heroData.Skills[(int)this._heroIndex];
    }

    public int GetTier()
    {
        return (int)_heroIndex;
    }

    public string GetCustomName()
    {
        return _name;
    }

    public bool IsShapeshifter()
    {
        return HeroClass == GameEnums.eHeroesClasses.Shapeshifter;
    }

    public int GetAttribute(eHeroAttributes attribute)
    {
        if (IsShapeshifter())
        {
            return _potionDropChances[(int)attribute];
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

    public ActiveItems.eItemActiveClasses RollSkillClass(int index)
    {
        ActiveItems.eItemActiveClasses activeClass = ActiveItems.eItemActiveClasses.COUNT;
        while (activeClass == ActiveItems.eItemActiveClasses.COUNT)
        {
            int pick = RandomSource.RangeInt(56, 116);

            activeClass = (ActiveItems.eItemActiveClasses)pick;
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
            GameEnums.eHeroesClasses random = (GameEnums.eHeroesClasses)RandomSource.RangeInt(0, 29);

            return ComponentExtensions.PickRandom<string>(GameEnums.GetHeroStats(random).SkillSets[index]);
        }

        if (ComponentExtensions.IsEmpty<int>(_cacheTextsIdForHero[index]))
        {
            for (int i = 0; i < heroData.SkillSets[index].Count; i++)
            {
                _cacheTextsIdForHero[index].Add(i);
            }

            ComponentExtensions.Shuffle<int>(_cacheTextsIdForHero[index]);
        }

        return heroData.SkillSets[index][ComponentExtensions.PopLast<int>(_cacheTextsIdForHero[index])];
    }
}
