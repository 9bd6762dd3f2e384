using UnityEngine;

public class EntryRecord
{
    public int Id;
    public int Level;
    public string Name;
    public EntryRecord(int aId, int aLevel, string aName)
    {
        Id = aId;
        Level = aLevel;
        Name = aName;
    }
}
