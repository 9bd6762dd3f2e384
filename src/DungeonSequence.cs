/*
 * Holds a run of seven wave picks for one dungeon, always starting with wave 0, and saves or loads
 * it in the same field order. GetDialogEntry maps dialog slots onto that order, and Slot7 gives
 * the boss set.
 */
using UnityEngine;
using System.Collections.Generic;
using Extensions;

using static DungeonRegistry;

public class DungeonSequence
{
	public eDungeons Dungeon;
	public List<int> Order;

	public DungeonSequence(eDungeons _dungeon)
	{
		Dungeon = _dungeon;

		var waveIndexes = new List<int>();
		// Wave indexes 1 to Count-1 are collected, so wave 0 stays out of the shuffle. Order then
		// takes shuffled positions 1 to 6, which needs at least eight waves.
		for (int i = 1; i < GetDungeonData().Waves.Count; i++)
			waveIndexes.Add(i);

		waveIndexes.Shuffle();

		Order = new List<int>();
		Order.Add(0);
		for (int i = 1; i < 7; i++)
			Order.Add(waveIndexes[i]);
	}

	public DungeonSequence(EncryptedReader _reader)
	{
		Dungeon = _reader.ReadEnum<eDungeons>();
		Order = new List<int>();
		// Reads exactly seven ints, matching the seven entries the other constructor builds.
		for (int i = 0; i < 7; i++)
			Order.Add(_reader.ReadInt());
	}

	public void Serialize(EncryptedWriter _writer)
	{
		_writer.Write(Dungeon);
		for (int i = 0; i < Order.Count; i++)
			_writer.Write(Order[i]);
	}

	public DungeonInfo GetDungeonData()
	{
		return DungeonRegistry.GetDungeon(Dungeon);
	}

	public BossSet GetDialogEntry(DialogSlot _slot)
	{
		if (_slot == DialogSlot.Slot7)
			return GetDungeonData().Bosses;

		return GetDungeonData().Waves[Order[(int)_slot]];
	}
}
