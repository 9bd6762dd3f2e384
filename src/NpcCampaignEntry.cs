/*
 * A keyed entry of the NPC table with its numbered levels; GetLevel counts from 1.
 */
using System.Collections.Generic;

public class NpcCampaignEntry
{
	public string Key;
	public List<NpcCampaignLevel> Levels;

	public NpcCampaignEntry(string key)
	{
		Key = key;
		Levels = new List<NpcCampaignLevel>();
	}

	public NpcCampaignLevel GetLevel(int level)
	{
		return Levels[level - 1];
	}
}
