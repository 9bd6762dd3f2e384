/*
 * Holds a monster's stats, element, status effects, skills and weighted drops. AddDrops parses
 * drop strings into the existing Drops list through WeightedItem.ParseWeightedItems, and Log
 * builds a comma-separated summary line.
 */
using System.Collections.Generic;

public class Monster
{
	public MonsterDatabase.MonsterId Id;
	public string Name;
	public int Health;
	public int PhysicalDefense;
	public int MagicalDefense;
	public eElements Element;
	public List<eStatusEffects> StatusEffects;
	public List<Skill> Skills;
	public List<WeightedItem> Drops;

	public Monster(MonsterDatabase.MonsterId id, string name, eElements element, int health, int physicalDefense, int magicalDefense)
	{
		Id = id;
		Name = name;
		Health = health;
		PhysicalDefense = physicalDefense;
		MagicalDefense = magicalDefense;
		Element = element;
		Skills = new List<Skill>();
		StatusEffects = new List<eStatusEffects>();
		Drops = new List<WeightedItem>();
	}

	public string GetName()
	{
		return Name;
	}

	public void AddDrops(List<string> drops)
	{
		// Passing Drops by ref lets the parser append to or replace the list, which starts empty
		// from the constructor.
		WeightedItem.ParseWeightedItems(drops, ref Drops);
	}

	public void Log()
	{
		// Fields are joined with commas; status effects and drops are each wrapped in brackets
		// with a comma after every entry, so one effect gives "[Effect,]".
		string line = Id.ToString() + "," + GetName() + "," + Element.ToString() + "," + Health.ToString() + "," + PhysicalDefense.ToString() + "," + MagicalDefense.ToString() + ",[";
		foreach (eStatusEffects effect in StatusEffects)
		{
			line = line + effect.ToString() + ",";
		}
		line += "],[";
		foreach (WeightedItem drop in Drops)
		{
			// Weight and text are joined without a separator, so weight 5 with text Sword gives
			// 5Sword.
			line = line + drop.Weight.ToString() + drop.Text + ",";
		}
		line += "],";
	}
}
