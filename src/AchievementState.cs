/*
 * One achievement row: its id, texts, icon, the hero class it unlocks (COUNT for none), the name
 * of the condition kind that checks it and that condition's values (ints where the table holds a
 * number, strings otherwise).
 */
using System.Collections.Generic;

public class AchievementState
{
	public int achievementID;
	public string title;
	public string desc;
	public string smallIcon;
	public GameEnums.eHeroesClasses heroUnlocked;
	public string conditionType;
	public List<object> achievementValues;

	public AchievementState(int id)
	{
		achievementID = id;
		title = string.Empty;
		desc = string.Empty;
		smallIcon = string.Empty;
		heroUnlocked = GameEnums.eHeroesClasses.COUNT;
		conditionType = string.Empty;
		achievementValues = new List<object>();
	}

	public string GetSmallIcon()
	{
		return smallIcon;
	}
}
