/*
 * Top-level item kinds Active2, Passive and Potion, numbered 0 to 2.
 */
using UnityEngine;

public enum eItemTypes
{
    Active2,
    Passive,
    Potion,
}
