/*
 * Three passive item slots, Body to Trinket; COUNT equals 3.
 */
using UnityEngine;

public enum eItemPassiveTypes
{
    Body,
    Head,
    Trinket,
    COUNT,
}
