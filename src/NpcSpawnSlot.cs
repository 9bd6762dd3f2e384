/*
 * Tracks an NPC type with a spawn index kept between MinIndex and MaxIndex (1 to 6), saved and
 * restored through the encrypted reader and writer.
 */
using UnityEngine;

public class NpcSpawnSlot
{
	private NpcDatabase.Npc NPCType;
	private int id;
	
	public NpcSpawnSlot( NpcDatabase.Npc _Type )
	{
		NPCType	= _Type;
		id = MinIndex;
	}
	
	public NpcSpawnSlot( EncryptedReader _Rdr )
	{
		NPCType = _Rdr.ReadEnum<NpcDatabase.Npc>();
		id = _Rdr.ReadInt();
		// Loaded indices go through the same clamp as Advance, so a saved value outside 1 to 6 is
		// pulled back into range.
		ClampIndex();	
	}
	
	public static readonly int MinIndex = 1;
	public static readonly int MaxIndex = 6;
	public void WriteTo( EncryptedWriter _wrtr )
	{
		_wrtr.Write( NPCType );
		_wrtr.Write( id );
	}

	public void Advance()
	{
		id++;
		ClampIndex();
	}

	private void ClampIndex()
	{
		id = GameUtils.ClampInt( id, MinIndex, MaxIndex );
	}

	public NpcDatabase.Npc GetNPCID()
	{
		return NPCType;
	}

	public int GetSpawnIndex()
	{
		return id;
	}

	public int GetNextIndex()
	{
		// Only looks ahead and leaves id unchanged; at index 6 it returns 6 again.
		return GameUtils.ClampInt( id + 1, MinIndex, MaxIndex );
	}
}
