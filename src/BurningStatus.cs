/// <summary>
/// Deals GameBalance.RawRate times 4, rounded, on start, on every tick and again when it ends.
/// </summary>
public class BurningStatus : StatusEffect
{
	private static int DamageRate = 4;

	protected override void OnStart()
	{
		OnTick();
	}

	protected override void OnTick()
	{
		ApplyDamage(GameUtils.RoundToInt((float)GameBalance.RawRate * DamageRate));
	}

	protected override void OnEnd()
	{
		OnTick();
	}
}
