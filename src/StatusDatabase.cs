/*
 * Keeps status effect definitions from a packed table in a list indexed by effect value; Load must
 * run before any lookup, or the list is still null.
 */
using System.Collections.Generic;

public static class StatusDatabase
{
	private static List<StatusEffectData> gDatabase = null;
	public static StatusEffectData GetEffect(eStatusEffects efTag) { return gDatabase[(int)efTag]; }
	public static string GetEffectName(eStatusEffects efTag) { return GetEffect(efTag).mName; }

	public static void Load(EncryptedReader aDBReader)
	{
		// see/create list so right number of entries
		gDatabase = new List<StatusEffectData>();
		// Slot 0 is never filled, so GetEffectName on value 0 throws.
		for (int i = 0; i < (int)eStatusEffects.COUNT; i++) gDatabase.Add(null);

		// add data
		for (int i = 1; i < (int)eStatusEffects.COUNT; i++) // start at 1
		{
			StatusEffectData SE = new StatusEffectData((eStatusEffects)i);
			SE.Duration = aDBReader.ReadInt();
			SE.mName = SaveManager.ReadLocalizedString(aDBReader);
			SE.mInfo = SaveManager.ReadLocalizedString(aDBReader);
			gDatabase[i] = SE;
		}
	}
}
