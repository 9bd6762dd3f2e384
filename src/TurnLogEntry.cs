/*
 * Marks a new turn in the log: it saves no data and adds one localized line built from
 * Logscreen_OldTurn.
 */
using UnityEngine;
using System.Collections.Generic;
using Extensions;

public class TurnLogEntry : LogEntry
{

    public TurnLogEntry()
    {
    }

    public override void Serialize(EncryptedWriter cSaveMemoryStream)
    {
    }

    public override void AddLogLines(ref List<string> e_Table_Messages)
    {
        e_Table_Messages.Add(ComponentExtensions.ToDisplayText(this, EnumKey.Logscreen_OldTurn));

    }
    
    public override int GetRowCount()
    {
        return 3;
    }

}
