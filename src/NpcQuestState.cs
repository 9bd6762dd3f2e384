/*
 * Tracks one NPC's quest progress as a state value plus an assigned dungeon, with eDungeons.COUNT
 * meaning no dungeon. TryStartQuest checks CanStartQuest, picks one of the quest line's rollable
 * dungeons not held by another quest in the current run, and sets InQuest. Other calls move the
 * state on, and ResetQuest returns it to None. Only NPC, state and dungeon are saved; the greeting
 * shuffle starts empty after loading.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Extensions;

using static DungeonRegistry;

public class NpcQuestState
{
	#region Properties
	public NpcDatabase.Npc Npc;
	private NPC.NpcState state;
	private eDungeons questDungeon;

	private List<int> greetingOrder;
	#endregion

	public NpcQuestState(NpcDatabase.Npc _npcName)
	{
		Npc = _npcName;
		questDungeon = eDungeons.COUNT;
		state = NPC.NpcState.None;
		greetingOrder = new List<int>();
	}

	public NpcQuestState(EncryptedReader _reader)
	{
		Npc = _reader.ReadEnum<NpcDatabase.Npc>();
		state = _reader.ReadEnum<NPC.NpcState>();
		questDungeon = _reader.ReadEnum<eDungeons>();
		greetingOrder = new List<int>();
	}

	public void Serialize(EncryptedWriter _writer)
	{
		_writer.Write(Npc);
		_writer.Write(state);
		_writer.Write(questDungeon);
	}

	public NpcData GetNpcData() { return NpcDatabase.GetNpcData(Npc); }
	public QuestLine GetQuestLine() { return GetNpcData().GetQuestLine(GetDialogIndex()); }
	public string NextDialogLine()
	{
		var npcInfo = GetNpcData();

		// Greetings work as a shuffled bag: each index is popped once, and the bag is refilled and
		// reshuffled only when empty, so no greeting repeats within a cycle.
		if (greetingOrder.IsEmpty())
		{
			for (int i = 0; i < npcInfo.greetings.Count; i++)
				greetingOrder.Add(i);

			greetingOrder.Shuffle();
		}

		return npcInfo.greetings[greetingOrder.PopLast()];
	}

	public List<string> GetDialogLines()
	{
		if (HasQuest()) return GetQuestLine().possibleDialogueOptions;

		var npc = GetNpcData();
		if (npc.Npc == NpcDatabase.Npc.TavernBarkeeper)
		{
			// The barkeeper steps through his dialogues in order with a shared index in BattleLog.
			// After the last one the index becomes -1, which the clamp turns back into 0: with
			// three dialogues, calls return 0, 1, 2, then 0.
			BattleLog.barkeeperReplyIndex = GameUtils.ClampInt(BattleLog.barkeeperReplyIndex, 0, npc.dialogues.Count - 1);
			var dialogue = npc.dialogues[BattleLog.barkeeperReplyIndex];

			BattleLog.barkeeperReplyIndex++;
			if (BattleLog.barkeeperReplyIndex >= npc.dialogues.Count)
				BattleLog.barkeeperReplyIndex = -1;

			return dialogue;
		}
		return npc.dialogues.PickRandom();
	}
	public bool HasDescription() { return GetNpcData().description != string.Empty; }
	public bool ShowsQuestDialog() { return HasQuest() && !HasDescription(); }
	public int GetDialogIndex() { return BattleLog.GetNpcDialogIndex(Npc); }
	public int GetRewardTier() { return BattleLog.GetNpcRecord(Npc).GetSpawnIndex(); }
	public bool HasNoDescription() { return GetNpcData().description == string.Empty; }
	public bool HasQuest() { return GetNpcData().HasQuest(); }
	public NPC.NpcState GetQuestState() { return state; }
	public eDungeons GetQuestDungeon() { return questDungeon; }

	public List<eDungeons> GetAvailableDungeons(eDungeons extraExclude = eDungeons.COUNT)
	{
		var e = GetQuestLine();
		var dungeons = new List<eDungeons>();
		for (int i = 0; i < e.rollableDungeons.Count; i++)
		{
			if (e.rollableDungeons[i] != extraExclude)
			{
				bool canAdd = true;
				// Skips any dungeon already held by a quest in the current run, so the list offers
				// none of those.
				for (int j = 0; j < GameState.CurrentRun.Quests.Count; j++)
				{
					if (GameState.CurrentRun.Quests[j].Dungeon == e.rollableDungeons[i])
					{
						canAdd = false;
						break;
					}
				}

				if (canAdd)
					dungeons.Add(e.rollableDungeons[i]);
			}
		}

		return dungeons;
	}

	public void BeginQuest()
	{
		state = NPC.NpcState.QuestStarted;
		// The NPC's record advances only when the quest dialog shows, that is, the NPC has a quest
		// and no description.
		if (ShowsQuestDialog())
			BattleLog.GetNpcRecord(Npc).Advance();
	}
	public bool TryStartQuest(eDungeons exclude = eDungeons.COUNT)
	{
		if (!CanStartQuest())
		{
			questDungeon = eDungeons.COUNT;
			return false;
		}

		var dungeons = GetAvailableDungeons(exclude);
		// CanStartQuest checked without the extra exclusion, so excluding a dungeon can still
		// empty the list; questDungeon then keeps its previous value.
		if (dungeons.IsEmpty())
			return false;
		questDungeon = dungeons.PickRandom();

		state = NPC.NpcState.InQuest;
		return true;
	}
	public void AssignRandomDungeon()
	{
		// Takes the first rollable dungeon, with no random pick.
		questDungeon = GetQuestLine().rollableDungeons.First();
		state = NPC.NpcState.InQuest;
	}

	public void MarkQuestComplete()
	{
		state = NPC.NpcState.QuestCompleted;
	}
	public void SetQuestInProgress()
	{
		state = NPC.NpcState.QuestInProgress;
	}
	public void ResetQuest()
	{
		questDungeon = eDungeons.COUNT;
		state = NPC.NpcState.None;
	}

	public bool CanStartQuest()
	{
		if (state != NPC.NpcState.None)
			return false;

		var npcInfo = GetNpcData();
		if (!npcInfo.HasQuest())
			return false;

		if (npcInfo.HasFinishedCampaign(SaveData.eCampaigns.COUNT))
			return false;

		return !GetAvailableDungeons().IsEmpty();
	}

	public void SetQuestDungeon(eDungeons _dungeon)
	{
		questDungeon = _dungeon;
	}
}
