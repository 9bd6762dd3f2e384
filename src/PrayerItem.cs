/// <summary>
/// Adds nothing to NamedItem beyond a constructor that passes the item class on.
/// </summary>
public class PrayerItem : NamedItem
{
	public PrayerItem(ActiveItems.eItemActiveClasses a_class)
		: base(a_class)
	{
	}
}
