/*
 * Fills a title and two text columns with battle statistics. The columns are built line by line in
 * parallel, and each "\n" added to one column moves it down a row. Blank rows are added to the
 * right column wherever the left column holds a line that has no right-hand partner. This keeps
 * each right-hand entry on the same row as its left-hand partner. Color and shadow settings are
 * applied once both texts are complete.
 */
using UnityEngine;

public class StatisticsDisplay : MonoBehaviour
{
    public tk2dTextMesh v_TextMesh_Title = null;
    public tk2dTextMesh v_TextMesh_Left = null;
    public tk2dTextMesh v_TextMesh_Right = null;
    public Color v_Color = Color.white;
    public bool v_Shadow = true;

    public void ShowStatistics( BattleStatistics stats )
    {
        v_TextMesh_Title.SetText( Graveyard.GetText( EnumKey.Graveyard_Stat_Title, false ) );
        v_TextMesh_Left.text = string.Empty;
        v_TextMesh_Right.text = string.Empty;

        v_TextMesh_Left.text += Graveyard.GetText( EnumKey.Graveyard_Stat_GoldLooted, stats.m_GoldLooted );
        v_TextMesh_Right.text += Graveyard.GetText( EnumKey.Graveyard_Stat_ItemsBought, stats.m_ItemsBought );
        v_TextMesh_Left.text += "\n" + Graveyard.GetText( EnumKey.Graveyard_Stat_ItemsLooted, stats.m_ItemsLooted );
        v_TextMesh_Right.text += "\n" + Graveyard.GetText( EnumKey.Graveyard_Stat_UniquesLooted, stats.m_UniquesLooted );
        v_TextMesh_Left.text += "\n" + Graveyard.GetText( EnumKey.Graveyard_Stat_BattleCount, stats.m_BattleCount );
        v_TextMesh_Left.text += "\n" + Graveyard.GetText( EnumKey.Graveyard_Stat_TurnsTotal, stats.m_TurnTotal );
        // Leaves the right column's third row blank, beside BattleCount, so that TurnsAverage
        // lines up with TurnsTotal on the fourth row.
        v_TextMesh_Right.text += "\n";
        v_TextMesh_Right.text += "\n" + Graveyard.GetText( EnumKey.Graveyard_Stat_TurnsAverage, stats.m_TurnAverage );
        v_TextMesh_Left.text += "\n" + Graveyard.GetText( EnumKey.Graveyard_Stat_TurnsMinimum, stats.m_TurnMinimum );
        v_TextMesh_Right.text += "\n" + Graveyard.GetText( EnumKey.Graveyard_Stat_TurnsMaximum, stats.m_TurnMaximum );

        string str = Graveyard.GetText( EnumKey.Graveyard_Stat_FavoriteItem, true );

        // A negative use count means there is no favorite, and the entry shows "-" instead of a
        // name and count.
        if ( stats.m_FavoriteItemUseCount >= 0 )
        {
            str += ActiveItems.GetItemName( stats.m_FavoriteItemIndex ) + " (" + GameUtils.FormatThousands( stats.m_FavoriteItemUseCount ) + " " + Graveyard.GetText( EnumKey.Graveyard_Stat_TimesCount, false ) + ") ";
        }
        else
        {
            str += "-";
        }

        v_TextMesh_Left.text += "\n" + str;
        
        str = Graveyard.GetText( EnumKey.Graveyard_Stat_FavoriteSkill, true );
        
        if ( stats.m_FavoriteSkillUseCount >= 0 )
        {
            // The skill's name is looked up through ActiveItems by its index, the same way as the
            // item's name.
            str += ActiveItems.GetItemName( stats.m_FavoriteSkillIndex ) + " (" + GameUtils.FormatThousands( stats.m_FavoriteSkillUseCount ) + " " + Graveyard.GetText( EnumKey.Graveyard_Stat_TimesCount, false ) + ") ";
        }
        else
        {
            str += "-";
        }

        v_TextMesh_Left.text += "\n" + str;

        str = Graveyard.GetText( EnumKey.Graveyard_Stat_StatusInflicted, true );
        
        if ( stats.m_StatusInflictCount >= 0 )
        {
            // Shows the status glyph, then the index's string form, then the formatted count.
            str += GlyphTables.GetStatusEffectGlyph( stats.m_StatusInflictIndex ) + " " + stats.m_StatusInflictIndex.ToString() + " (" + GameUtils.FormatThousands( stats.m_StatusInflictCount ) + " " + Graveyard.GetText( EnumKey.Graveyard_Stat_TimesCount, false ) + ") ";
        }
        else
        {
            str += "-";
        }
        
        v_TextMesh_Left.text += "\n" + str;
        
        str = Graveyard.GetText( EnumKey.Graveyard_Stat_StatusSuffered, true );
        
        if ( stats.m_StatusReceiveCount >= 0 )
        {
            str += GlyphTables.GetStatusEffectGlyph( stats.m_StatusReceiveIndex ) + " " + stats.m_StatusReceiveIndex.ToString() + " (" + GameUtils.FormatThousands( stats.m_StatusReceiveCount ) + " " + Graveyard.GetText( EnumKey.Graveyard_Stat_TimesCount, false ) + ") ";
        }
        else
        {
            str += "-";
        }
        v_TextMesh_Left.text += "\n" + str;
        v_TextMesh_Left.text += "\n" + Graveyard.GetText( EnumKey.Graveyard_Stat_Revives, stats.m_Revives );

        // Four newlines and the next line's leading newline skip the right column past the rows
        // for the favorites, the two status lines and Revives. As a result, PotionsUsed lands on
        // the same row as Revives.
        v_TextMesh_Right.text += "\n\n\n\n";

        v_TextMesh_Right.text += "\n" + Graveyard.GetText( EnumKey.Graveyard_Stat_PotionsUsed, stats.m_PotionsUsed );
        v_TextMesh_Left.text += "\n" + Graveyard.GetText( EnumKey.Graveyard_Stat_Drinks, stats.m_Drinks );
        v_TextMesh_Left.text += "\n" + Graveyard.GetText( EnumKey.Graveyard_Stat_TreasuresSucceeded, stats.m_TreasureSucceeded );
        // The extra newline leaves a blank row beside Drinks, so TreasuresFailed sits beside
        // TreasuresSucceeded and TreasuresIgnored beside TreasuresDestroyed.
        v_TextMesh_Right.text += "\n\n" + Graveyard.GetText( EnumKey.Graveyard_Stat_TreasuresFailed, stats.m_TreasureFailed );
        v_TextMesh_Left.text += "\n" + Graveyard.GetText( EnumKey.Graveyard_Stat_TreasuresDestroyed, stats.m_TreasureDestroyed );
        v_TextMesh_Right.text += "\n" + Graveyard.GetText( EnumKey.Graveyard_Stat_TreasuresIgnored, stats.m_TreasureIgnored );

        v_TextMesh_Left.color = v_Color;
        v_TextMesh_Left._shadowMode = v_Shadow ? tk2dSpriteDefinition.ForceMode.With : tk2dSpriteDefinition.ForceMode.Without;
        // Commit is called last, so the mesh is built from the finished text, color and shadow
        // mode.
        v_TextMesh_Left.Commit();
        v_TextMesh_Right.color = v_Color;
        v_TextMesh_Right._shadowMode = v_Shadow ? tk2dSpriteDefinition.ForceMode.With : tk2dSpriteDefinition.ForceMode.Without;
        v_TextMesh_Right.Commit();
    }
}
