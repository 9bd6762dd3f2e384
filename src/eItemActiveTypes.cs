/*
 * Five active item kinds; COUNT equals 5, for sizing arrays or looping.
 */
using UnityEngine;

public enum eItemActiveTypes
{
    Weapon,
    Spell,
    Prayer,
    Unique,
    Skill,
    COUNT,
}
