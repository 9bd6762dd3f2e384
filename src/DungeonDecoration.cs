/*
 * DungeonDecoration dresses a room with decoration sprites of the current
 * dungeon, each showing one of the dungeon's decoration frames at random.
 */

using UnityEngine;

public class DungeonDecoration : MonoBehaviour
{
    public void InitDungeonDecorations()
    {
        string prefix = "Decoration_" + GameState.GetCurrentDungeon().Dungeon.ToString() + "_";

        Component[] decorations = transform.GetComponentsInChildren(typeof(tk2dSprite), true);
        for (int i = 0; i < decorations.Length; i++)
        {
            ((tk2dSprite)decorations[i]).SetRandomFrame(prefix);
        }
    }
}
