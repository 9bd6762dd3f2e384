/*
 * Logs that a hero or enemy was stunned. It stores the faction plus an index, which the display
 * step turns back into a name.
 */
using System.Collections.Generic;
using Extensions;

public class StunnedLogEntry : LogEntry
{
    /// <summary>
    /// Heroes are stored by SlotIndex and enemies by their Id cast to int; any other faction leaves
    /// targetIndex at 0.
    /// </summary>
    public StunnedLogEntry(Character cCharacter)
    {
        entryType = LogScreen.eEntryTypes.eEntryStunned;
        targetType = cCharacter.GetFaction();
        switch(targetType)
        {
        case Character.Faction.Friendly:
            targetIndex = ((CharacterHero)cCharacter).SlotIndex;
            break;
        case Character.Faction.Hostile:
            targetIndex = (int)((CharacterEnemy)cCharacter).Id;
            break;
        }
    }
    
    public StunnedLogEntry(EncryptedReader memoryStream)
    {
        // Reads the faction and then the index, matching Serialize after its leading entry type.
        entryType = LogScreen.eEntryTypes.eEntryStunned;
        targetType = memoryStream.ReadEnum<Character.Faction>();
        targetIndex = memoryStream.ReadInt();
    }

    public override void Serialize(EncryptedWriter cSaveMemoryStream)
    {
        cSaveMemoryStream.Write(entryType);
        cSaveMemoryStream.Write(targetType);
        cSaveMemoryStream.Write(targetIndex);
    }

    public override void AddLogLines(ref List<string> e_Table_Messages)
    {
        string str = string.Empty;
        switch(targetType)
            {
            case Character.Faction.Friendly:
                // The stored slot is looked up in the current screen's heroes array rather than in
                // a saved name.
                str += ScreenBase.current.heroes[targetIndex].GetName();
                break;
            case Character.Faction.Hostile:
            
                str += MonsterDatabase.GetMonster((MonsterDatabase.MonsterId)targetIndex).GetName();
                break;
            }
                
        
        // The stunned text and the status name follow the character name with | separators. The
        // name stays empty for any other faction.
        str += ComponentExtensions.ToDisplayText(this, EnumKey.MessageBattleStunned) + "|" + GlyphTables.GetStatusEffectGlyph(eStatusEffects.Stunned) + "|.";
        e_Table_Messages.Add(str);
    }
    
    public override int GetRowCount()
    {
        return 3;
    }
}
