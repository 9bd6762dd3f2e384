/*
 * Nine target ranges, One to Beam, each equal to its position (0 to 8).
 */
using UnityEngine;

public enum ActivationInfo
{
    One,
    OneAndTwo,
    OneToTwo,
    OneToThree,
    TwoToThree,
    All,
    Self,
    Single,
    Beam,
}
