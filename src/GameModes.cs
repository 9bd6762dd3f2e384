/*
 * Where the party of the current run is: in town, inside a dungeon with rooms left, or in a dungeon whose last
 * room is cleared.
 */
public enum GameModes
{
	Town,
	Dungeon,
	DungeonFinished,
}
