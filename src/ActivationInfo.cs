/*
 * Nine ranks, Rank0 to Rank8, each equal to its number.
 */
using UnityEngine;

public enum ActivationInfo
{
    Rank0,
    Rank1,
    Rank2,
    Rank3,
    Rank4,
    Rank5,
    Rank6,
    Rank7,
    Rank8,
}
