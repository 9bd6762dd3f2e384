/*
 * Holds one hero class's race, gender, title, attributes, hero names, text groups and item-class
 * choices as plain public fields.
 */
using System.Collections.Generic;

public class HeroStats
{
	public GameEnums.eHeroesClasses HeroClass;
	public eGender Gender;
	public GameEnums.eRaces Race;
	public string Title;

	public List<string> Names;
	public List<List<string>> TextGroups;
	public int Life;
	public int Strength;
	public int Dexterity;
	public int Intelligence;
	public int Faith;
	public ActiveItems.eItemActiveClasses FirstActiveClass;
	public ActiveItems.eItemActiveClasses SecondActiveClass;
	public PassiveItems.eItemPassiveClasses FirstPassiveClass;
	public PassiveItems.eItemPassiveClasses SecondPassiveClass;
	public PassiveItems.eItemPassiveClasses ThirdPassiveClass;

	public HeroStats(GameEnums.eHeroesClasses aClass, GameEnums.eRaces aRace, eGender aGender)
	{
		this.HeroClass = aClass;
		this.Gender = aGender;
		this.Race = aRace;
		this.Title = string.Empty;
		TextGroups = new List<List<string>>();
		// Ten empty slots let TextGroups be filled by index; Names is set by the loader, and the
		// attribute fields start at zero.
		for (int i = 0; i < 10; i++) TextGroups.Add(null);
	}
}
