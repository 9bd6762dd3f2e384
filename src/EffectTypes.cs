/**
* The kinds of hit, projectile and sound an effect shows and plays (AudioControl finds a sound by its name).
*/
public class EffectTypes
{
	public enum eEffectSounds
	{
		None,
		Arrow,
		Blunt,
		Electrocute,
		Heal,
		HeroRevival,
		SpellExplosion_1,
		Wail
	}

	public enum eEffectTypesImpact
	{
		Blunt,
		Explosion,
		Heal,
		IceNova,
		MagicExplosion,
		MagicMissileExplosion,
		Pierce,
		Sparks,
		ThunderboltExplosion
	}

	public enum eEffectTypesProjectile
	{
		None,
		Soul
	}
}
