/// <summary>
/// A marker status with no modifiers and empty start, tick and end hooks.
/// </summary>
public class StunnedStatus : StatusEffect
{
	protected override void OnStart()
	{
	}

	protected override void OnTick()
	{
	}

	protected override void OnEnd()
	{
	}
}
