/*
 * Logs which battle began, saving its entry type and battle index but adding no display line.
 */
using System.Collections.Generic;

public class NewBattleLogEntry : LogEntry
{    
    public int battleId;
    
    public NewBattleLogEntry(int iBattleIndex)
    {
        entryType = LogScreen.eEntryTypes.eEntryNewBattle;
        this.battleId = iBattleIndex;
    }
    
    public NewBattleLogEntry(EncryptedReader memoryStream)
    {
        entryType = LogScreen.eEntryTypes.eEntryNewBattle;
        battleId = memoryStream.ReadInt();
    }
    
    public override void Serialize(EncryptedWriter cSaveMemoryStream)
    {
        cSaveMemoryStream.Write(entryType);
        cSaveMemoryStream.Write(battleId);
    }

    public override void AddLogLines(ref List<string> e_Table_Messages)
    {
        // no string here!
    }
    
    public override int GetRowCount()
    {
        return 4;
    }
}
