/*
 * HeroStatisticsDisplay shows one hero's counters of the run.
 */

using UnityEngine;

/// <summary>
/// Builds the whole text of the first tk2dTextMesh under this object from one hero's record. It
/// writes one localized line per counter, in a fixed order.
/// </summary>
public class HeroStatisticsDisplay : MonoBehaviour
{
    /// <summary>
    /// Starts from the hero's name, so each call replaces what an earlier call wrote.
    /// Graveyard.GetText then turns each counter into a line that is appended after a line break.
    /// </summary>
    public void ShowStatistics(DeadHeroData stats)
    {
        tk2dTextMesh text = (tk2dTextMesh)GetComponentsInChildren(typeof(tk2dTextMesh), true)[0]; // also while its popup is still hidden

        text.text = stats.Name;
        text.text += "\n" + Graveyard.GetText(EnumKey.Graveyard_Hero_Level, stats.Level);
        text.text += "\n" + Graveyard.GetText(EnumKey.Graveyard_Hero_DamageDealt, stats.DamageDealt);
        text.text += "\n" + Graveyard.GetText(EnumKey.Graveyard_Hero_DamageReceived, stats.DamageReceived);
        text.text += "\n" + Graveyard.GetText(EnumKey.Graveyard_Hero_HealDealt, stats.HealDealt);
        text.text += "\n" + Graveyard.GetText(EnumKey.Graveyard_Hero_Kills, stats.KillCount);
        text.text += "\n" + Graveyard.GetText(EnumKey.Graveyard_Hero_SkillsUsed, stats.SkillsUsed);
        text.text += "\n" + Graveyard.GetText(EnumKey.Graveyard_Hero_DeathCount, stats.DeathCount);
        // The last-fall line appears only for a hero that has died at least once. Its killer and
        // status parts are each added, after a comma, only when they are not None: a monster kill
        // with no status gives "dungeon, monster".
        if (stats.DeathCount > 0)
        {
            // where the hero last fell, and the foe or the status that felled it
            text.text += "\n" + Graveyard.GetText(EnumKey.Graveyard_Hero_KilledInBattle, true) + DungeonRegistry.GetDungeonName(stats.Dungeon)
                + (stats.KilledBy != MonsterDatabase.MonsterId.None ? ", " + MonsterDatabase.GetMonster(stats.KilledBy).GetName() : string.Empty)
                + (stats.StatusEffect != eStatusEffects.None ? ", " + StatusDatabase.GetEffectName(stats.StatusEffect) : string.Empty);
        }
        // tk2dTextMesh shows text changes only once Commit is called, so none of the lines above
        // appear without it.
        text.Commit();
    }
}
