/*
 * Holds reward settings for one item type: experience and gold factors start at zero, drops start
 * empty, and enemies start null.
 */
using System.Collections.Generic;

public class ItemState
{
	public EventData.eItemTypes ItemType;
	public float ExperienceFactor;
	public float GoldFactor;
	public List<WeightedItem> Drops;
	public BossSet Enemies;
	
	public ItemState(EventData.eItemTypes a_type)
	{
		ItemType = a_type;
		ExperienceFactor = 0.0f;
		GoldFactor = 0.0f;
		Drops = new List<WeightedItem>();
		Enemies = null;
	}
}
