/// <summary>
/// A NamedItem with an element, which starts as Neutral.
/// </summary>
public class SpellItem : NamedItem
{
	public eElements Element;

	public SpellItem(ActiveItems.eItemActiveClasses a_class)
		: base(a_class)
	{
		Element = eElements.Neutral;
	}
}
