/*
 * Holds one skill's name, activation category, damage type, element, status parts, power, weight
 * and effects, plus a view object built from the skill itself at construction.
 */
using System.Collections.Generic;

public class Skill
{
	public string Name;
	public ActivationInfo Category;
	public eDamageTypes DamageType;
	public eElements Element;
	public List<StatusEffectEntry> Parts;
	public int Power;
	public int Weight;
	public EffectSet Effects;
	public CombatAction View;

	public Skill(string name)
	{
		Name = name;
		Parts = new List<StatusEffectEntry>();
		View = new ContextStatus(this);
	}

	public string GetName()
	{
		return Name;
	}

	/// <summary>
	/// True only for the All and Beam categories; the offense check below delegates to
	/// GameState.IsOffensiveRange.
	/// </summary>
	public bool IsSpecialCategory()
	{
		return Category == ActivationInfo.All || Category == ActivationInfo.Beam;
	}

	public bool IsOffensive()
	{
		return GameState.IsOffensiveRange(Category);
	}

	public CombatAction GetView()
	{
		return View;
	}
}
