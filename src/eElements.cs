/*
 * Element kinds, with Neutral at 0 as the default element.
 */
using UnityEngine;

public enum eElements
{
    Neutral,
    Phoenix,
    Griffon,
    Wyrm,
    Leviathan,
}
