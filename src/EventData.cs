/*
 * Keeps the overland events from a packed table as dialogues in a list indexed by event value;
 * LoadEvents must run before an event is read.
 */
using System.Collections.Generic;

public class EventData
{
	private static List<DialogueData> s_events = null;

	public static DialogueData GetEvent(eEvents aEvent)
	{
		return s_events[(int)aEvent];
	}

	public static void LoadEvents(EncryptedReader aReader)
	{
		// Per event in enum order: art name (string), speaker name (localized), gender (enum int),
		// lines (localized list), answer count, then per answer: answer texts (localized list, first
		// is the button), answer lines (localized list), outcome kind (enum int), experience scale
		// and gold scale (floats), drops (string list as monster drops), monsters to fight (string
		// list of monster names, empty for none).
		s_events = new List<DialogueData>();
		for (int i = 0; i < (int)eEvents.COUNT; i++)
		{
			DialogueData dialogue = new DialogueData();
			dialogue.v_ArtFilePath = aReader.ReadString();
			dialogue.d_Name = SaveManager.ReadLocalizedString(aReader);
			dialogue.d_NPCGender = aReader.ReadEnum<eGender>();
			dialogue.d_Lines = SaveManager.ReadLocalizedStrings(aReader);

			int answerCount = aReader.ReadInt();
			for (int j = 0; j < answerCount; j++)
			{
				dialogue.d_Responses.Add(SaveManager.ReadLocalizedStrings(aReader));
				dialogue.d_LineResponse.Add(SaveManager.ReadLocalizedStrings(aReader));

				ItemState outcome = new ItemState(aReader.ReadEnum<eItemTypes>());
				outcome.ExperienceFactor = aReader.ReadFloat();
				outcome.GoldFactor = aReader.ReadFloat();
				WeightedItem.ParseWeightedItems(aReader.ReadStringList(), ref outcome.Drops);
				List<string> monsters = aReader.ReadStringList();
				if (monsters.Count > 0)
				{
					outcome.Enemies = new BossSet();
					foreach (string monster in monsters)
					{
						outcome.Enemies.Monsters.Add(GameUtils.ParseEnum<MonsterDatabase.MonsterId>(monster));
					}
				}
				dialogue.Outcomes.Add(outcome);
			}
			s_events.Add(dialogue);
		}
	}

	public enum eEvents
	{
		FlySwarmFire,
		FlySwarmLure,
		FlySwarmRun,
		COUNT
	}

	// What an answer leads to: nothing, a loot roll (experience, gold, drops) or a fight.
	public enum eItemTypes
	{
		None,
		Loot,
		Battle,
	}
}
