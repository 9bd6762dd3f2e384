/*
 * Shadow gives a sprite two drop shadows, one to each side, made from the
 * shadow prefab and showing the sprite's current frame.
 */

using UnityEngine;

public static class Shadow
{
    /// <summary>
    /// Child names that let a later AddShadow find and reuse the shadows rather than add more.
    /// </summary>
    public static readonly string ShadowLeft = "ShadowLeft";
    public static readonly string ShadowRight = "ShadowRight";

    private static readonly Color ShadowColor = new Color(0f, 0f, 0f, 0.5f);

    public static void AddShadow(GameObject shadowPrefab, tk2dSprite sprite)
    {
        AddShadowSide(shadowPrefab, sprite, ShadowLeft, -1f);
        AddShadowSide(shadowPrefab, sprite, ShadowRight, 1f);
    }

    private static void AddShadowSide(GameObject shadowPrefab, tk2dSprite sprite, string name, float x)
    {
        // Only when no child of this name exists is a shadow spawned and placed; otherwise just
        // its frame and color are refreshed.
        Transform shadow = sprite.transform.FindChild(name);
        if (shadow == null)
        {
            GameObject shadowObject = (GameObject)Object.Instantiate(shadowPrefab);
            shadowObject.name = name;
            shadow = shadowObject.transform;
            shadow.parent = sprite.transform;
            // One unit to the side given by x, and one unit down.
            shadow.localPosition = new Vector3(x, -1f, 1f);
        }

        tk2dSprite shadowSprite = shadow.GetComponent<tk2dSprite>();
        // Takes the frame shown at call time; later frame changes need another call.
        shadowSprite.spriteId = sprite.spriteId;
        shadowSprite.color = ShadowColor;
    }
}
