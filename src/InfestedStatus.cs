/// <summary>
/// Does nothing while active, then deals GameBalance.RawRate times 25, rounded, once when it ends.
/// </summary>
public class InfestedStatus : StatusEffect
{
	private static int DamageRate = 25;

	protected override void OnStart()
	{
	}

	protected override void OnTick()
	{
	}

	protected override void OnEnd()
	{
		ApplyDamage(GameUtils.RoundToInt((float)GameBalance.RawRate * DamageRate));
	}
}
