using System.Collections.Generic;

/**
* A possible drop: the chance (from a percent) and the item class name that ItemFactory.CreateItemByName creates.
*/
public class WeightedItem
{
	public float Weight;
	public string Text;

	public WeightedItem(int aPercent, string aText)
	{
		Weight = GameUtils.PercentToFloat(aPercent);
		Text = aText;
	}

	// Each entry is "<percent> <item class name>", e.g. "25 Unique_Bone".
	public static void ParseWeightedItems(List<string> aEntries, ref List<WeightedItem> aItems)
	{
		foreach (string Entry in aEntries)
		{
			string[] Parts = Entry.Trim().Split(' ');
			aItems.Add(new WeightedItem(int.Parse(Parts[0]), Parts[1]));
		}
	}
}
