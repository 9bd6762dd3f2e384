public class ContextStatus : CombatAction
{
	public ContextStatus(Skill skill)
	{
		SourceEnemy = skill;
	}
}
