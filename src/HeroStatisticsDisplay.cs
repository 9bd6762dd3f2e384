/*
 * HeroStatisticsDisplay shows one hero's counters of the run.
 */

using UnityEngine;

public class HeroStatisticsDisplay : MonoBehaviour
{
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
        text.Commit();
    }
}
