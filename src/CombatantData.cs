/// <summary>
/// Holds a combatant's fixed stats in public fields, all set once by the constructor, with the
/// element and status effect passed as a kind plus an integer value and wrapped into ElementEntry
/// and StatusEffectEntry objects. HeroData adds a float Weight, which it derives from its integer
/// weight argument. MonsterData keeps only the shared stats.
/// </summary>
public abstract class CombatantData
{
    public int Id;
    public string Name;
    public int Health;
    public int Attack;
    public int Defense;
    public int Speed;
    public int Rank;
    public ElementEntry Element;
    public StatusEffectEntry Effect;

    public CombatantData(int aId, string aName, int aHealth, int aAttack, int aDefense, int aSpeed, int aRank, eElements aElement, int aElementValue, eStatusEffects aEffect, int aEffectValue)
    {
        Id = aId;
        Name = aName;
        Health = aHealth;
        Attack = aAttack;
        Defense = aDefense;
        Speed = aSpeed;
        Rank = aRank;
        Element = new ElementEntry(aElement, aElementValue);
        Effect = new StatusEffectEntry(aEffect, aEffectValue);
    }
}

public class HeroData : CombatantData
{
    public float Weight;

    public HeroData(int aId, string aName, int aWeight, int aHealth, int aAttack, int aDefense, int aSpeed, int aRank, eElements aElement, int aElementValue, eStatusEffects aEffect, int aEffectValue)
        : base(aId, aName, aHealth, aAttack, aDefense, aSpeed, aRank, aElement, aElementValue, aEffect, aEffectValue)
    {
        // Weight is stored as the float that GameUtils.PercentToFloatClamped returns for the
        // integer argument, not as the raw integer.
        Weight = GameUtils.PercentToFloatClamped(aWeight);
    }
}

public class MonsterData : CombatantData
{
    public MonsterData(int aId, string aName, int aWeight, int aHealth, int aAttack, int aDefense, int aSpeed, int aRank, eElements aElement, int aElementValue, eStatusEffects aEffect, int aEffectValue)
        : base(aId, aName, aHealth, aAttack, aDefense, aSpeed, aRank, aElement, aElementValue, aEffect, aEffectValue)
    {
    }
}
