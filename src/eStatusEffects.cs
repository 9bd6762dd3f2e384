/*
 * None is 0, so a default value means no effect; COUNT, 17, includes None.
 */
using UnityEngine;

public enum eStatusEffects
{
    None,

    Barreled,
    Bleeding,
    Blessed,
    Burning,

    Concealed,
    Confused,
    Cursed,

    Dull,

    Frenzied,

    Hard,

    Infested,

    Poisoned,

    Sick,
    Soft,
    Stunned,

    Witty,

    COUNT,
}
