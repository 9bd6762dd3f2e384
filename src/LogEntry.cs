/*
 * Base for battle log entries: each subclass writes itself to save data, adds display lines and
 * reports how many display rows it takes.
 */
using System.Collections.Generic;

public abstract class LogEntry {
    public LogScreen.eEntryTypes entryType;
    protected Character.Faction targetType;
    protected int targetIndex;

    public abstract void Serialize(EncryptedWriter cSaveMemoryStream);
    public abstract void AddLogLines(ref List<string> e_Table_Messages);
    public abstract int GetRowCount();
    protected LogEntry()
    {
    }

    protected static readonly string Separator = "    |";
}
