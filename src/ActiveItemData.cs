using System.Collections.Generic;

/**
* The definition of one active item class, one per ActiveItems.eItemActiveClasses, built by ActiveItems.Load.
* Its passive counterpart is PassiveItemData; the item a player owns is an ActiveItem.
*/
public abstract class ActiveItemData
{
	public ActiveItems.eItemActiveClasses ActiveClass;

	public ActivationInfo Range;
	public int MaxUses;
	public EffectSet Effects;
	public string Caption;

	public float BaseDamage;
	public float PrimaryScale;
	public float SecondaryScale;
	public float TertiaryScale;
	public float QuaternaryScale;

	public List<StatusEffectEntry> StatusEffects;

	private int[] m_cooldowns;

	protected ActiveItemData(ActiveItems.eItemActiveClasses a_class)
	{
		ActiveClass = a_class;

		Caption = string.Empty;
		StatusEffects = new List<StatusEffectEntry>();
		m_cooldowns = new int[0];
	}

	public void SetCooldown(int[] a_cooldowns)
	{
		m_cooldowns = a_cooldowns;
	}

	public int GetCooldown(int a_level)
	{
		return m_cooldowns[GameUtils.ClampInt(a_level, 0, m_cooldowns.Length - 1)];
	}
}
