/*
 * Describes an item's stat modifiers. The constructor turns integer percent arguments into floats
 * through GameUtils.PercentToFloat and wraps the effect kind and value in a StatusEffectEntry, and
 * by default every modifier is zero and the effect is None.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class ItemData
{
    public int Id;
    public string Name;
    public float AttackRate;
    public float DefenseRate;
    public float CritRate;
    public float DodgeRate;
    public StatusEffectEntry Effect;

    public ItemData(int aId, string aName, int aAttack = 0, int aDefense = 0, int aCrit = 0, int aDodge = 0, eStatusEffects aEffect = eStatusEffects.None, int aEffectValue = 0)
    {
        Id = aId;
        Name = aName;
        AttackRate = GameUtils.PercentToFloat(aAttack);
        DefenseRate = GameUtils.PercentToFloat(aDefense);
        CritRate = GameUtils.PercentToFloat(aCrit);
        DodgeRate = GameUtils.PercentToFloat(aDodge);
        Effect = new StatusEffectEntry(aEffect, aEffectValue);
    }
}
