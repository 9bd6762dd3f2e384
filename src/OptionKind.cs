/*
 * Four option choices numbered 0 to 3, with no COUNT member.
 */
using UnityEngine;

public enum OptionKind
{
    Option0,
    Option1,
    Option2,
    Option3,
}
