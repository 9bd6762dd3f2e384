/*
 * Holds one hero's class, level, name, dungeon and battle counters of a recorded run as a struct, so every
 * assignment copies all of them.
 */
using UnityEngine;

public struct DeadHeroData
{
    public GameEnums.eHeroesClasses HeroClass;
    public int Level;
    public string Name;
    public int Experience;
    public int KillCount;
    public int TurnsSurvived;
    public DungeonRegistry.eDungeons Dungeon;
    public MonsterDatabase.MonsterId KilledBy;
    public eStatusEffects StatusEffect;

    public int DamageDealt;
    public int DamageReceived;
    public int HealDealt;
    public int SkillsUsed;
    public int DeathCount;
}
