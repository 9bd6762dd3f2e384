/*
 * Six derived hero values; unlike the attributes, there is no COUNT member.
 */
using UnityEngine;

public enum eHeroValues
{
    PWR,
    ACC,
    MAG,
    SPR,
    DefPhy,
    DefMag,
}
