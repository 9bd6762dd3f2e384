/*
 * Relations between elements; Neutral is 0, so it is the default.
 */
using UnityEngine;

public enum eElementRelations
{
    Neutral,
    Strong,
    Weak,
    Absorb,
}
