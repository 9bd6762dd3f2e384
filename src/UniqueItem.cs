/// <summary>
/// A NamedItem with a damage type and an element, starting as Physical and Neutral.
/// </summary>
public class UniqueItem : NamedItem
{
	public eDamageTypes DamageType;
	public eElements Element;

	public UniqueItem(ActiveItems.eItemActiveClasses a_class)
		: base(a_class)
	{
		DamageType = eDamageTypes.Physical;
		Element = eElements.Neutral;
	}
}
