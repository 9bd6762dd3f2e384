/*
 * Two facings; Right is 0, so it is the default.
 */
using UnityEngine;

public enum eDirections
{
    Right,
    Left,
}
