/// <summary>
/// A NamedItem with a damage type (Physical by default) and luck (0).
/// </summary>
public class SkillItem : NamedItem
{
	public eDamageTypes DamageType;
	public int Luck;

	public SkillItem(ActiveItems.eItemActiveClasses a_class)
		: base(a_class)
	{
		DamageType = eDamageTypes.Physical;
		Luck = 0;
	}
}
