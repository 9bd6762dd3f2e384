using System;
using UnityEngine;

public class NpcSpawnSlot
{
	private NpcData2.Npc NPCType;
	private int id;
	
	public NpcSpawnSlot( NpcData2.Npc _Type )
	{
		NPCType	= _Type;
		id = 1;
	}
	
	public NpcSpawnSlot( EncryptedReader _Rdr )
	{
		NPCType = _Rdr.ReadEnum<NpcData2.Npc>();
		id = _Rdr.ReadInt();
		CalculateStoryRange();	
	}
	
	public static readonly int MinIndex = 1;
	public static readonly int MaxIndex = 6;
	public void WriteTo( EncryptedWriter _wrtr )
	{
		_wrtr.Write( (Enum)NPCType );
		_wrtr.Write( id );
	}

	public void Advance()
	{
		id++;
		CalculateStoryRange();
	}

	private void CalculateStoryRange()
	{
		id = GameUtils.ClampInt( id, MinIndex, MaxIndex );
	}

	public NpcData2.Npc GetNPCID()
	{
		return NPCType;
	}

	public int GetSpawnIndex()
	{
		return id;
	}

	public int GetNextIndex()
	{
		return GameUtils.ClampInt( id + 1, MinIndex, MaxIndex );
	}
}
