/// <summary>
/// Loads every packed data table once at startup and replaces asterisk-delimited tokens in text.
/// LoadAll opens each named resource as an EncryptedReader, hands it to that table's loader and
/// disposes it afterwards. mIsLoaded is set only after every loader returns, so an exception leaves
/// it false and a later call starts over. ResolveTokens looks up names in the dungeon and NPC
/// tables loaded here.
/// </summary>
public static class DebugUtil
{
	#region --- replacements
	private static readonly string kDungExplored = "D";
	private static readonly string kNPC = "N";
	#endregion

	static bool mIsLoaded;
	public delegate void DataLoadHandler(EncryptedReader aReader);
	public delegate void TokenResolver(string aToken, ref string aReplacement, object aContext);
	public static void LoadAll()
	{
		if (mIsLoaded) return;

		GlyphTables.InitializeTables();

		LoadFrom("Data02", DungeonRegistry.Load);
		LoadFrom("Data08", NpcDatabase.Load);
		LoadFrom("Data18", AchievementLookup.Load);
		SaveManager.LoadProgress();

		LoadFrom("Data01", GameEnums.Load);
		LoadFrom("Data03", TreasureData.Load);
		LoadFrom("Data04", ClassDataTable.Load);
		LoadFrom("Data05", ItemTable.Load);
		LoadFrom("Data06", GameBalance.Load);
		LoadFrom("Data07", MonsterDatabase.Load);

		LoadFrom("Data09", EventData.LoadEvents);
		LoadFrom("Data10", ActiveItems.Load);
		LoadFrom("Data11", PassiveItems.Load);
		LoadFrom("Data12", ItemDatabase.LoadFirstTable);
		LoadFrom("Data13", ItemDatabase.LoadSecondTable);
		LoadFrom("Data14", ItemDatabase.LoadThirdTable);
		LoadFrom("Data15", ItemDatabase.LoadFourthTable);
		LoadFrom("Data16", TextTable.Load);
		LoadFrom("Data17", StatusDatabase.Load);
		UnityEngine.Resources.UnloadUnusedAssets();

		mIsLoaded = true;
	}
	public static bool IsLoaded() { return mIsLoaded; }
	public static void ResetLoaded() { mIsLoaded = false; }
	private static void LoadFrom(string aFile, DebugUtil.DataLoadHandler aDelegate)
	{
		// A missing resource or a non-text asset makes the cast return null, and reading its bytes
		// then throws.
		UnityEngine.TextAsset TA = UnityEngine.Resources.Load("Data/" + aFile) as UnityEngine.TextAsset;
		using (EncryptedReader DecompReader = new EncryptedReader(TA.bytes, 999999))
			aDelegate(DecompReader);
	}
	#region --- embed text replacement
	public static void ResolveTokens(ref string tx, object aContext, DebugUtil.TokenResolver aResolver)
	{
		// Each pass handles the first asterisk: a lone one becomes #, and a pair is replaced with
		// its resolved text.
		while (tx.Contains("*"))
		{
			string ReplacedString = string.Empty;
			int start = tx.IndexOf("*");
			string TestString = tx.Substring(start + 1);
			if (!TestString.Contains("*"))
			{
				// single * in string
				tx = Extensions.ComponentExtensions.ReplaceSubstring(tx, start, 1, "#");
			}
			else
			{
				TestString = TestString.Substring(0, TestString.IndexOf("*"));
				TestString = TestString.ToUpper();
				ReplacedString = "*Unknown Var!";
				if (TestString.StartsWith(kDungExplored))
				{
					// For *n[x]* the token is N[X] and the text inside the brackets is X.
					string Switch = TestString.Substring(TestString.IndexOf("[") + 1).Replace("]", string.Empty);
					DungeonRegistry.eDungeons sw = GameUtils.ParseEnum<DungeonRegistry.eDungeons>(Switch);
					ReplacedString = DungeonRegistry.GetDungeonName(sw);
				}
				if (TestString.StartsWith(kNPC))
				{
					string Switch = TestString.Substring(TestString.IndexOf("[") + 1).Replace("]", string.Empty);
					NpcDatabase.Npc sw = GameUtils.ParseEnum<NpcDatabase.Npc>(Switch);
					ReplacedString = NpcDatabase.GetNpcData(sw).mFullName;
				}
				// The resolver runs last, so it can override a dungeon or NPC name as well as fill
				// unknown tokens.
				if (aResolver != null) aResolver(TestString, ref ReplacedString, aContext);
				// The length adds two to cover both asterisks; an unknown token becomes *Unknown
				// Var!, whose asterisk a later pass turns into # when no other follows.
				tx = Extensions.ComponentExtensions.ReplaceSubstring(tx, start, TestString.Length + 2, ReplacedString);
			}
		}
	}
	#endregion
}
