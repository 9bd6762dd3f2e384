/*
 * ShadowTextMesh gives a text mesh its drop shadow and rebuilds it with the
 * text it holds now.
 */

public static class ShadowTextMesh
{
    public static void BakeNow(tk2dTextMesh textMesh)
    {
        textMesh._shadowMode = tk2dSpriteDefinition.ForceMode.With;
        textMesh.Commit();
    }
}
