/*
 * Holds global language, window-size, audio and fullscreen settings; ApplyDefaults resets them to
 * fixed values, and before it runs the sizes are zero.
 */
using UnityEngine;
public static class GameDefaults
{
    public static GameDefaults.eLanguages CurrentLanguage;

    public static int DefaultWidth;

    public static int DefaultHeight;

    public static bool MusicEnabled = true;

    public static bool SoundEnabled = true;

    public static void ApplyDefaults()
    {
        CurrentLanguage = GameDefaults.eLanguages.English;
        MusicEnabled = true;
        SoundEnabled = true;
        DefaultWidth = 980;
        DefaultHeight = 740;
        // Only the Linux player starts windowed; every other platform starts fullscreen.
        if (Application.platform == RuntimePlatform.LinuxPlayer)
        {
            tk2dCamera.pOptionsResolutionFullscreen = false;
        }
        else
        {
            tk2dCamera.pOptionsResolutionFullscreen = true;
        }
    }

    public enum eLanguages
    {
        English,
        German,
        /// <summary>
        /// COUNT equals the number of languages, two.
        /// </summary>
        COUNT
    }
}
