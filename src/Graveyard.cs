/*
 * The graveyard scene shows the records of finished runs (SaveManager.LoadRecords): how many parties rest here, and
 * one record at a time with its outcome, statistics and heroes; back to the title. Its statics serve the statistics
 * display and the achievements: labels for the statistics and the best value any run reached.
 */
using System.Collections.Generic;
using Extensions;

public class Graveyard : ScreenBase
{
	public tk2dTextMesh v_TextMesh_Title;
	public tk2dTextMesh v_TextMesh_Tombstone;
	public StatisticsDisplay v_StatisticsDisplay;
	public HeroStatisticsDisplay[] v_HeroStatisticsDisplays;

	private List<BattleStatistics> m_Records;
	private int m_RecordIndex;

	protected override void SetupScreen()
	{
		audioControl.PlayMusic(AudioControl.eMusicTracks.Screen_Graveyard);

		SaveManager.LoadRecords(ref m_Records);
		switch (m_Records.Count)
		{
			case 0: v_TextMesh_Title.SetText(GetLocalizedText(EnumKey.Graveyard_Title_Empty)); break;
			case 1: v_TextMesh_Title.SetText(GetLocalizedText(EnumKey.Graveyard_Title_Single)); break;
			default: v_TextMesh_Title.SetText(GetText(EnumKey.Graveyard_Title_Multiple, m_Records.Count)); break;
		}

		// the latest run first
		m_RecordIndex = m_Records.Count - 1;
		ShowRecord();
	}

	protected override void RunScreen()
	{
	}

	private void ShowRecord()
	{
		bool hasRecord = m_RecordIndex >= 0;
		v_TextMesh_Tombstone.SetVisible(hasRecord);
		v_StatisticsDisplay.SetVisible(hasRecord);
		for (int i = 0; i < v_HeroStatisticsDisplays.Length; i++)
		{
			v_HeroStatisticsDisplays[i].SetVisible(hasRecord && i < m_Records[m_RecordIndex].Heroes.Count);
			if (hasRecord && i < m_Records[m_RecordIndex].Heroes.Count)
			{
				v_HeroStatisticsDisplays[i].ShowStatistics(m_Records[m_RecordIndex].Heroes[i]);
			}
		}
		if (hasRecord)
		{
			// outcomes in the order Easy (defeat), Normal (victory), Hard (abandoned)
			v_TextMesh_Tombstone.SetText(GetLocalizedText(EnumKey.Graveyard_Tombstone_Defeat + (int)m_Records[m_RecordIndex].m_Outcome));
			v_StatisticsDisplay.ShowStatistics(m_Records[m_RecordIndex]);
		}
	}

	// the record of the run before the shown one (from the first, the latest again)
	public void EventButtonNext()
	{
		if (m_Records.Count > 0)
		{
			m_RecordIndex = (m_RecordIndex + m_Records.Count - 1) % m_Records.Count;
			ShowRecord();
		}
	}

	public void EventButtonBack()
	{
		FadeToScene(eScenes.eSceneTitleMenu, false, Fading.eFadingColors.Black, 0f);
	}

	// A label, with ": " appended when a value follows it.
	public static string GetText(EnumKey key, bool withSeparator)
	{
		return GetLocalizedText(key) + (withSeparator ? ": " : string.Empty);
	}

	// A label followed by its value.
	public static string GetText(EnumKey key, int value)
	{
		return GetText(key, true) + GameUtils.FormatThousands(value);
	}

	// The most potions used in one run, over the recorded runs and the current one.
	public static int GetMaxHeroMerge()
	{
		int best = GameState.IsSaveLoaded() ? GameState.CurrentRun.PotionsUsed : 0;
		List<BattleStatistics> records = null;
		SaveManager.LoadRecords(ref records);
		foreach (BattleStatistics record in records)
		{
			if (record.m_PotionsUsed > best)
			{
				best = record.m_PotionsUsed;
			}
		}
		return best;
	}
}
