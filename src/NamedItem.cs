/**
* An active item class with one name: spells, prayers, uniques and skills. Unlike weapons, they carry
* their own damage, stat scales and status effects.
*/
public class NamedItem : ActiveItemData
{
	public string Name;

	public NamedItem(ActiveItems.eItemActiveClasses a_class)
		: base(a_class)
	{
		Name = string.Empty;
	}

	public void ReadEffects(EncryptedReader a_reader)
	{
		// Layout: base damage (int), primary/secondary/tertiary/quaternary scale (int percent each), effect count (int), per effect: chance (int percent), status (eStatusEffects)
		BaseDamage = a_reader.ReadInt();
		PrimaryScale = GameUtils.PercentToFloat(a_reader.ReadInt());
		SecondaryScale = GameUtils.PercentToFloat(a_reader.ReadInt());
		TertiaryScale = GameUtils.PercentToFloat(a_reader.ReadInt());
		QuaternaryScale = GameUtils.PercentToFloat(a_reader.ReadInt());

		int effectCount = a_reader.ReadInt();

		for(int j = 0; j < effectCount; j++)
		{
			int chance = a_reader.ReadInt();
			StatusEffects.Add(new StatusEffectEntry(a_reader.ReadEnum<eStatusEffects>(), chance));
		}
	}
}
