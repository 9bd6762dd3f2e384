/*
 * Base for battle log entries: each subclass writes itself to save data, adds display lines and
 * reports a numeric type id.
 */
using System.Collections.Generic;

public abstract class LogEntry {
    public LogScreen.eEntryTypes entryType;
    protected Character.Faction targetType;
    protected int targetIndex;

    public abstract void Serialize(EncryptedWriter cSaveMemoryStream);
    public abstract void AddLogLines(ref List<string> e_Table_Messages);
    public abstract int GetTypeId();
    protected LogEntry()
    {
    }

    protected static readonly string Separator = "    |";
}
