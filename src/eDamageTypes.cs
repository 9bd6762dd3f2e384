/*
 * Two damage kinds: Physical, which is 0 and the default, and Magical.
 */
using UnityEngine;

public enum eDamageTypes
{
    Physical,
    Magical,
}
