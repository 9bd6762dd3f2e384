/*
 * Holds one hero's class, race, gender, title, stats, skills and item-class choices as plain
 * public fields.
 */
using System.Collections.Generic;

public class HeroStats
{
	public GameEnums.eHeroesClasses HeroClass;
	public eGender Gender;
	public GameEnums.eRaces Race;
	public string Title;

	public List<string> Skills;
	public List<List<string>> SkillSets;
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
		SkillSets = new List<List<string>>();
		// Ten empty slots let SkillSets be filled by index; Skills is never set here and stays
		// null, and the stat fields start at zero.
		for (int i = 0; i < 10; i++) SkillSets.Add(null);
	}
}
