/*
 * Keeps the NPC definitions from a packed table in a list indexed by NPC value, plus the campaign
 * entries found by key (KeyPrefix and the campaign number). Load must run before any lookup.
 */
using System.Collections.Generic;

public class NpcDatabase
{
	// Keys the scenes pass to GameState.GetNpcData: the names of their NPCs.
	public static readonly string Barkeeper = Npc.TavernBarkeeper.ToString();
	public static readonly string TempleGoddess = Npc.TempleGoddess.ToString();
	public static readonly string Librarian = Npc.LibraryLibrarian.ToString();
	public static readonly string KeyPrefix = "Campaign";

	private static List<NpcData> s_npcs = null;
	private static List<NpcCampaignEntry> s_entries = null;

	public static NpcData GetNpcData(Npc aNpc)
	{
		return s_npcs[(int)aNpc];
	}

	public static NpcCampaignEntry GetCampaignEntry(string aKey)
	{
		foreach (NpcCampaignEntry entry in s_entries)
		{
			if (entry.Key == aKey)
			{
				return entry;
			}
		}
		return null;
	}

	public static void Load(EncryptedReader aReader)
	{
		// Per NPC in enum order: full name, description (localized; hidden text = none), greetings
		// (localized list), dialogue count then each dialogue (localized list), quest line count then
		// each quest line: label (localized), campaign (enum int), dialogue options (localized list),
		// dungeons (string list of dungeon names). Then entry count, per entry: key (string), level
		// count, each level's name (localized).
		s_npcs = new List<NpcData>();
		for (int i = 0; i < (int)Npc.COUNT; i++)
		{
			NpcData npc = new NpcData((Npc)i);
			npc.mFullName = SaveManager.ReadLocalizedString(aReader);
			npc.description = SaveManager.ReadLocalizedString(aReader);
			npc.greetings = SaveManager.ReadLocalizedStrings(aReader);

			int dialogueCount = aReader.ReadInt();
			for (int j = 0; j < dialogueCount; j++)
			{
				npc.dialogues.Add(SaveManager.ReadLocalizedStrings(aReader));
			}

			int questCount = aReader.ReadInt();
			for (int j = 0; j < questCount; j++)
			{
				QuestLine quest = new QuestLine();
				quest.pcsLabel = SaveManager.ReadLocalizedString(aReader);
				quest.campaign = aReader.ReadEnum<SaveData.eCampaigns>();
				quest.possibleDialogueOptions = SaveManager.ReadLocalizedStrings(aReader);
				foreach (string dungeon in aReader.ReadStringList())
				{
					quest.rollableDungeons.Add(GameUtils.ParseEnum<DungeonRegistry.eDungeons>(dungeon));
				}
				npc.questLines.Add(quest);
			}
			s_npcs.Add(npc);
		}

		s_entries = new List<NpcCampaignEntry>();
		int entryCount = aReader.ReadInt();
		for (int i = 0; i < entryCount; i++)
		{
			NpcCampaignEntry entry = new NpcCampaignEntry(aReader.ReadString());
			int levelCount = aReader.ReadInt();
			for (int j = 0; j < levelCount; j++)
			{
				entry.Levels.Add(new NpcCampaignLevel(SaveManager.ReadLocalizedString(aReader)));
			}
			s_entries.Add(entry);
		}
	}

	public enum Npc
	{
		TavernBarkeeper,
		TavernQuestGiver,
		TempleGoddess,
		LibraryLibrarian,
		COUNT
	}
}
