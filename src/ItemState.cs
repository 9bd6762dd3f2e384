using System.Collections.Generic;

public class ItemState
{
	public EventData.eItemTypes ItemType;
	public float Scale;
	public float Range;
	public List<WeightedItem> Effects;
	public BossSet Target;
	
	public ItemState(EventData.eItemTypes a_type)
	{
		ItemType = a_type;
		Scale = 0.0f;
		Range = 0.0f;
		Effects = new List<WeightedItem>();
		Target = null;
	}
}
