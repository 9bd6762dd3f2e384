using System.Collections.Generic;

/**
* A weapon class; each weapon type of the class has a name (an ActiveItem keeps the index of its type).
* A weapon's damage and scales come from the two affixes an ActiveItem gets from the ItemDatabase.
*/
public class WeaponItem : ActiveItemData
{
	public List<string> Names;

	public WeaponItem(ActiveItems.eItemActiveClasses a_class)
		: base(a_class)
	{
		Names = new List<string>();
	}
}
