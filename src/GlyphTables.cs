/*
 * Builds lookup tables of one-character strings, each made from a hexadecimal code point, and
 * hands them out by enum value or through fixed accessors. InitializeTables must run before any
 * getter is used. Until then, every array slot and marker field is null. Each getter casts its
 * enum to int and uses it as a direct array index, so each enum's numeric values must line up with
 * the slots filled here.
 */
using UnityEngine;

public static class GlyphTables
{
	private static string primaryMarker;
	private static string secondaryMarker;
	private static string tertiaryMarker;
	private static string quaternaryMarker;
	private static string rangeGlyph;
	
	/// <summary>
	/// The size is fixed at 5, so GetElementGlyph throws IndexOutOfRangeException for any eElements
	/// value outside 0 to 4.
	/// </summary>
	private static string[] elementGlyphs = new string[5];
	private static string[] heroValueGlyphs = new string[6];
	/// <summary>
	/// The size comes from eStatusEffects.COUNT, so it follows the enum, while InitializeTables
	/// fills positions 1 through 16.
	/// </summary>
	private static string[] statusEffectGlyphs = new string[(int)eStatusEffects.COUNT];
	
	/// <summary>
	/// Every call assigns each slot again, so repeated calls rebuild the same values.
	/// </summary>
	public static void InitializeTables()
	{
		GlyphTables.elementGlyphs[0] = GlyphTables.GlyphFromHex("00C0");
		GlyphTables.elementGlyphs[1] = GlyphTables.GlyphFromHex("00C1");
		GlyphTables.elementGlyphs[2] = GlyphTables.GlyphFromHex("00C2");
		GlyphTables.elementGlyphs[3] = GlyphTables.GlyphFromHex("00C3");
		GlyphTables.elementGlyphs[4] = GlyphTables.GlyphFromHex("00C5");
		GlyphTables.heroValueGlyphs[0] = GlyphTables.GlyphFromHex("00C6");
		GlyphTables.heroValueGlyphs[1] = GlyphTables.GlyphFromHex("00C7");
		GlyphTables.heroValueGlyphs[2] = GlyphTables.GlyphFromHex("00C8");
		GlyphTables.heroValueGlyphs[3] = GlyphTables.GlyphFromHex("00C9");
		GlyphTables.heroValueGlyphs[4] = GlyphTables.GlyphFromHex("00CA");
		GlyphTables.heroValueGlyphs[5] = GlyphTables.GlyphFromHex("00CB");
		GlyphTables.primaryMarker = GlyphTables.GlyphFromHex("00CC");
		GlyphTables.statusEffectGlyphs[1] = GlyphTables.GlyphFromHex("00CD");
		GlyphTables.statusEffectGlyphs[2] = GlyphTables.GlyphFromHex("00CE");
		GlyphTables.statusEffectGlyphs[3] = GlyphTables.GlyphFromHex("00CF");
		GlyphTables.statusEffectGlyphs[4] = GlyphTables.GlyphFromHex("00D0");
		GlyphTables.statusEffectGlyphs[5] = GlyphTables.GlyphFromHex("00D1");
		GlyphTables.statusEffectGlyphs[6] = GlyphTables.GlyphFromHex("00D2");
		GlyphTables.statusEffectGlyphs[7] = GlyphTables.GlyphFromHex("00D3");
		GlyphTables.statusEffectGlyphs[8] = GlyphTables.GlyphFromHex("00D4");
		GlyphTables.statusEffectGlyphs[9] = GlyphTables.GlyphFromHex("00D5");
		GlyphTables.statusEffectGlyphs[10] = GlyphTables.GlyphFromHex("00D7");
		GlyphTables.statusEffectGlyphs[11] = GlyphTables.GlyphFromHex("00D8");
		GlyphTables.statusEffectGlyphs[12] = GlyphTables.GlyphFromHex("00D9");
		GlyphTables.statusEffectGlyphs[13] = GlyphTables.GlyphFromHex("00DA");
		GlyphTables.statusEffectGlyphs[14] = GlyphTables.GlyphFromHex("00DB");
		GlyphTables.statusEffectGlyphs[15] = GlyphTables.GlyphFromHex("00DD");
		GlyphTables.statusEffectGlyphs[16] = GlyphTables.GlyphFromHex("00DE");
		GlyphTables.secondaryMarker = GlyphTables.GlyphFromHex("00E0");
		GlyphTables.tertiaryMarker = GlyphTables.GlyphFromHex("00E1");
		GlyphTables.quaternaryMarker = GlyphTables.GlyphFromHex("00E2");
		GlyphTables.rangeGlyph = GlyphTables.GlyphFromHex("00E3");
	}
	
	private static string GlyphFromHex(string hexCode)
	{
		// The code is parsed without a "0x" prefix; for example, "00C6" yields 198.
		int value = int.Parse(hexCode, System.Globalization.NumberStyles.HexNumber);
		// ConvertFromUtf32 throws for surrogate values or values above 0x10FFFF, and each code
		// used here produces a single-character string.
		return char.ConvertFromUtf32(value).ToString();
	}
	
	public static string GetElementGlyph(eElements element)
	{
		// There is no bounds check, so an out-of-range enum value throws instead of returning a
		// fallback.
		return GlyphTables.elementGlyphs[(int)element];
	}
	
	public static string GetStatusEffectGlyph(eStatusEffects statusEffect)
	{
		return GlyphTables.statusEffectGlyphs[(int)statusEffect];
	}
	
	public static string GetHeroValueGlyph(eHeroValues heroValue)
	{
		return GlyphTables.heroValueGlyphs[(int)heroValue];
	}
	
	public static string GetPrimaryMarker()
	{
		return GlyphTables.primaryMarker;
	}
	
	public static string GetSecondaryMarker()
	{
		return GlyphTables.secondaryMarker;
	}
	
	public static string GetTertiaryMarker()
	{
		return GlyphTables.tertiaryMarker;
	}
	
	public static string GetQuaternaryMarker()
	{
		return GlyphTables.quaternaryMarker;
	}
	
	public static string GetRange()
	{
		return GlyphTables.rangeGlyph;
	}

	/// <summary>
	/// Returns string.Empty rather than null, so callers can concatenate the result directly.
	/// </summary>
	public static string GetEmptyString()
	{
		string empty = string.Empty;
		return empty;
	}
}
