/**
* One entry of a hero profile's class bonuses: the attribute it raises and the skill it goes with,
* from the given level on.
*/
public class Equipment
{
	public eHeroAttributes v_Type;
	public ActiveItems.eItemActiveClasses Skill;
	public int Level;

	public Equipment(eHeroAttributes aType, ActiveItems.eItemActiveClasses aSkill, int aLevel)
	{
		v_Type = aType;
		Skill = aSkill;
		Level = aLevel;
	}
}
