/*
 * InputManager keeps a press from reaching into the next scene: after a scene
 * change the buttons stay blocked until the mouse button has been released.
 */

using UnityEngine;

public static class InputManager
{
    private static bool s_BlockedUntilRelease = false;

    // called on every scene change
    public static void Reset()
    {
        s_BlockedUntilRelease = true;
        tk2dButton.pAllButtonsBlocked = true;
    }

    // called every frame by the running screen
    public static void Update()
    {
        if (s_BlockedUntilRelease && !Input.GetMouseButton(0))
        {
            s_BlockedUntilRelease = false;
            tk2dButton.pAllButtonsBlocked = false;
        }
    }
}
