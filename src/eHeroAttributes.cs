/*
 * Five base hero attributes, LIF to FAI; COUNT equals 5.
 */
using UnityEngine;

public enum eHeroAttributes
{
    LIF,
    STR,
    DEX,
    INT,
    FAI,
    COUNT,
}
