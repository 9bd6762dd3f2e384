/*
 * Two genders; Male is 0, so unset values read as Male.
 */
using UnityEngine;

public enum eGender
{
    Male,
    Female,
}
