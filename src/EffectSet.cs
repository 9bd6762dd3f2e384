/**
* What an effect shows and plays: the impact and its sound, the projectile flying to it and its sound,
* and how long it lasts (below zero: PixelEffect's default).
*/
public class EffectSet
{
	public EffectTypes.eEffectTypesImpact Impact;
	public EffectTypes.eEffectSounds ImpactSound;
	public EffectTypes.eEffectTypesProjectile Projectile;
	public EffectTypes.eEffectSounds ProjectileSound;
	public float Duration;

	public EffectSet()
		: this(EffectTypes.eEffectTypesImpact.Blunt, EffectTypes.eEffectSounds.None, EffectTypes.eEffectTypesProjectile.None, EffectTypes.eEffectSounds.None, -1f)
	{
	}

	public EffectSet(EffectTypes.eEffectTypesImpact aImpact, EffectTypes.eEffectSounds aImpactSound, EffectTypes.eEffectTypesProjectile aProjectile, EffectTypes.eEffectSounds aProjectileSound, float aDuration)
	{
		Impact = aImpact;
		ImpactSound = aImpactSound;
		Projectile = aProjectile;
		ProjectileSound = aProjectileSound;
		Duration = aDuration;
	}
}
