/*
 * One quest line of an NPC: its label, the campaign it belongs to, the lines the NPC may say about
 * it and the dungeons the quest can be rolled in.
 */
using System.Collections.Generic;

public class QuestLine
{
	public string pcsLabel;
	public SaveData.eCampaigns campaign;
	public List<string> possibleDialogueOptions;
	public List<DungeonRegistry.eDungeons> rollableDungeons;

	public QuestLine()
	{
		pcsLabel = string.Empty;
		campaign = SaveData.eCampaigns.Campaign1;
		possibleDialogueOptions = new List<string>();
		rollableDungeons = new List<DungeonRegistry.eDungeons>();
	}
}
