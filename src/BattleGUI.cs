/*
 * BattleGUI holds the layout values and pages of the heroes' battle interface.
 */

public static class BattleGUI
{
    public const float cFrame_Hero_Spawn = 170f; // the height the heroes stand at

    // the pages of a hero's panel
    public enum Tabulator
    {
        Equipment,
        Skills
    }
}
