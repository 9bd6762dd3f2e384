/// <summary>
/// A combat action that only records the given skill as its source.
/// </summary>
public class ContextStatus : CombatAction
{
	public ContextStatus(Skill skill)
	{
		SourceSkill = skill;
	}
}
