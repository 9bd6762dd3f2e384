/*
 * One NPC definition from the NPC table: names, greetings, dialogues and the quest lines the NPC
 * hands out one after another as its dialog index (kept in the BattleLog) advances.
 */
using System.Collections.Generic;

public class NpcData
{
	public NpcDatabase.Npc Npc;
	public string mFullName;
	public string description;
	public List<string> greetings;
	public List<List<string>> dialogues;
	public List<QuestLine> questLines;

	public NpcData(NpcDatabase.Npc aNpc)
	{
		Npc = aNpc;
		mFullName = string.Empty;
		description = string.Empty;
		greetings = new List<string>();
		dialogues = new List<List<string>>();
		questLines = new List<QuestLine>();
	}

	public QuestLine GetQuestLine(int aIndex)
	{
		return questLines[aIndex];
	}

	public bool HasQuest()
	{
		return questLines.Count > 0;
	}

	// True once the dialog index has passed every quest line of the given campaign and the ones
	// before it; COUNT covers all quest lines.
	public bool HasFinishedCampaign(SaveData.eCampaigns aCampaign)
	{
		int lineCount = 0;
		foreach (QuestLine quest in questLines)
		{
			if (quest.campaign <= aCampaign)
			{
				lineCount++;
			}
		}
		return BattleLog.GetNpcDialogIndex(Npc) >= lineCount;
	}
}
