/*
 * Wraps an ordered list of monster ids; the array constructor copies each element in order, so
 * editing the list leaves the array untouched.
 */
using System.Collections.Generic;

public class BossSet
{
	public List<MonsterDatabase.MonsterId> Monsters;

	public BossSet()
	{
		Monsters = new List<MonsterDatabase.MonsterId>();
	}

	public BossSet(MonsterDatabase.MonsterId[] monsters)
	{
		Monsters = new List<MonsterDatabase.MonsterId>();
		foreach (MonsterDatabase.MonsterId monster in monsters)
		{
			Monsters.Add(monster);
		}
	}
}
