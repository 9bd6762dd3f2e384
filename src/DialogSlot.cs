/*
 * Eight dialog slots numbered 0 to 7; COUNT equals 8.
 */
using UnityEngine;

public enum DialogSlot
{
    Slot0,
    Slot1,
    Slot2,
    Slot3,
    Slot4,
    Slot5,
    Slot6,
    Slot7,
    COUNT,
}
