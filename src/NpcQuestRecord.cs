/*
 * Ties an NPC to a dungeon and a quest-line index, saved as NPC, dungeon, then index; the quest
 * line is resolved by looking up the NPC's data on each call.
 */
using UnityEngine;

using static DungeonRegistry;

public class NpcQuestRecord
{
	public NpcDatabase.Npc Npc;
	private int questLineIndex;
	public eDungeons Dungeon;

	public NpcQuestRecord(NpcData _npcData, int _dialogueIndex, eDungeons _dungeon)
	{
		Npc = _npcData.Npc;
		questLineIndex = _dialogueIndex;
		Dungeon = _dungeon;
	}

	public NpcQuestRecord(EncryptedReader _reader)
	{
		Npc = _reader.ReadEnum<NpcDatabase.Npc>();
		Dungeon = _reader.ReadEnum<eDungeons>();
		// The index is read last, matching Serialize rather than the constructor's parameter
		// order.
		questLineIndex = _reader.ReadInt();
	}

	public void Serialize(EncryptedWriter _writer)
	{
		_writer.Write(Npc);
		_writer.Write(Dungeon);
		_writer.Write(questLineIndex);
	}

	public QuestLine GetQuestLine()
	{
		return NpcDatabase.GetNpcData(Npc).GetQuestLine(questLineIndex);
	}
}
