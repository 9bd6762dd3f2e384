using UnityEngine;

using static DungeonRegistry;

public class NpcQuestRecord
{
	public NpcDatabase.Npc Npc;
	private int dialogueIndex;
	public eDungeons Dungeon;

	public NpcQuestRecord(NpcData _npcData, int _dialogueIndex, eDungeons _dungeon)
	{
		Npc = _npcData.Npc;
		dialogueIndex = _dialogueIndex;
		Dungeon = _dungeon;
	}

	public NpcQuestRecord(EncryptedReader _reader)
	{
		Npc = _reader.ReadEnum<NpcDatabase.Npc>();
		Dungeon = _reader.ReadEnum<eDungeons>();
		dialogueIndex = _reader.ReadInt();
	}

	public void Serialize(EncryptedWriter _writer)
	{
		_writer.Write(Npc);
		_writer.Write(Dungeon);
		_writer.Write(dialogueIndex);
	}

	public QuestLine GetRecordData()
	{
		return NpcDatabase.GetNpcData(Npc).GetQuestLine(dialogueIndex);
	}
}
