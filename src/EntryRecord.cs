/*
 * Stores an id and a name, and keeps the constructor's level argument as BonusDamage.
 */
using UnityEngine;

public class EntryRecord
{
    public int Id;
    public int BonusDamage;
    public string Name;
    public EntryRecord(int aId, int aLevel, string aName)
    {
        Id = aId;
        BonusDamage = aLevel;
        Name = aName;
    }
}
