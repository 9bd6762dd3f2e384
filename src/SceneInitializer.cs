/*
 * Builds a backdrop parented to the camera around a 320x240 play area, and keeps the window size
 * and saved settings in step with it. Start builds the backdrop group once: frame sprites along
 * the edges, a ring of tiled background sprites, and four very large black quads with tk2dButton
 * components. Update compares the screen size every frame. In windowed desktop mode it stores the
 * new size, but no smaller than 334x254, then calls ApplyResolution and saves. ApplyResolution and
 * SetFullscreen are static, and both read the shared fullscreen flag on tk2dCamera. ShowLoadscreen
 * and HideLoadscreen create and remove a single black overlay over the play area.
 */
using UnityEngine;
using Extensions;

public class SceneInitializer : MonoBehaviour
{
    public const float ReferenceWidth = 320f;
    public const float ReferenceHeight = 240f;

    /// <summary>
    /// Play-area size plus the frame border. Update uses it as the smallest window size it will
    /// store.
    /// </summary>
    public const float pSCREEN_WIDTH_WITH_FRAME = 334f;
    public const float pSCREEN_HEIGHT_WITH_FRAME = 254f;

    /// <summary>
    /// Z depths run from 0.5 for the loadscreen, through 1 for the frame and 1.5 for the tiles, to
    /// 2 for the blackness.
    /// </summary>
    readonly static float pZ_FAR = 0.5f;
    readonly static float pZ_BACKGROUND_TOP = 1f;
    readonly static float pZ_BACKGROUND_BOTTOM = 1.5f;
    readonly static float pZ_BLACK = 2f;

    //Public Variables - Assign them via Inspector
    public tk2dSpriteCollectionData v_CollectionForBackground;
    public GameObject v_Prefab_BackgroundBlackness;

    private GameObject mBackgroundGroup;
    private GameObject mGameObject_Loadscreen;
    /// <summary>
    /// The -1 sentinels make the first Update see a size change, so the camera matrix is refreshed
    /// at least once.
    /// </summary>
    private int[] mOldScreenValues = new int[2] { -1, -1 };

    void Start()
    {
        //Create Group
        if (mBackgroundGroup != null) return;
        mBackgroundGroup = new GameObject("BackgroundScreen");
        GameUtils.ParentToCamera(mBackgroundGroup.transform);
        ComponentExtensions.SetLocalPosition(mBackgroundGroup, 0f, 0f, 0f);

        //Create Frame
        DrawBackgroundFrame();

        //Create Background
        DrawBackground();
    }

    void Update()
    {
        if (Screen.width != mOldScreenValues[0] || Screen.height != mOldScreenValues[1])
        {
            // In fullscreen or on mobile the stored size is left untouched. Only the camera matrix
            // and the cached size are refreshed.
            if (!Application.isMobilePlatform && !tk2dCamera.pOptionsResolutionFullscreen)
            {
                // For example, dragging the window to 300x200 stores 334x254, and ApplyResolution
                // then resizes the window to that.
                GameDefaults.DefaultWidth = Mathf.Max(Screen.width, (int)pSCREEN_WIDTH_WITH_FRAME);
                GameDefaults.DefaultHeight = Mathf.Max(Screen.height, (int)pSCREEN_HEIGHT_WITH_FRAME);
                ApplyResolution();
                SaveManager.SaveSettings();
            }
            tk2dCamera.inst.UpdateCameraMatrix();
            mOldScreenValues[0] = Screen.width;
            mOldScreenValues[1] = Screen.height;
        }
    }

    public static void ApplyResolution()
    {
        if (!Application.isMobilePlatform)
        {
            Resolution[] c_Resolutions = Screen.resolutions;
            // With no resolutions listed it returns before updating the camera matrix.
            if (c_Resolutions == null || ComponentExtensions.IsEmpty(c_Resolutions)) return;
            if (tk2dCamera.pOptionsResolutionFullscreen)
            {
                // The last entry of Screen.resolutions is taken as the target size in fullscreen.
                Screen.SetResolution(ComponentExtensions.Last(c_Resolutions).width, ComponentExtensions.Last(c_Resolutions).height, true);
            }
            else
            {
                //Adapt current window size
                int c_WidthRound = GameUtils.ClampInt(GameDefaults.DefaultWidth, (int)ReferenceWidth, ComponentExtensions.Last(c_Resolutions).width);
                // Each axis is clamped between the reference size and the last listed resolution.
                // For example, a stored 2500x254 on a list ending at 1920x1080 becomes 1920x254.
                int c_HeightRound = GameUtils.ClampInt(GameDefaults.DefaultHeight, (int)ReferenceHeight, ComponentExtensions.Last(c_Resolutions).height);

                Screen.SetResolution(c_WidthRound, c_HeightRound, false);
                // Writing the clamped values back keeps the stored defaults within range for the
                // next save.
                GameDefaults.DefaultWidth = c_WidthRound;
                GameDefaults.DefaultHeight = c_HeightRound;
            }
        }
        else
        {
            Screen.fullScreen = true;
        }
        tk2dCamera.inst.UpdateCameraMatrix();
    }

    public static void SetFullscreen(bool Value)
    {
        // Setting the value it already has does nothing, so no resolution change and no save
        // happen.
        if (tk2dCamera.pOptionsResolutionFullscreen == Value)
        {
            return;
        }
        tk2dCamera.pOptionsResolutionFullscreen = Value;
        ApplyResolution();
        SaveManager.SaveSettings();
    }

    /// <summary>
    /// COUNT bounds both loops in this class. The member names are also used to build sprite names.
    /// </summary>
    private enum eFrameParts : int
    {
        Top = 0,
        Bottom = 1,
        Left = 2,
        Right = 3,

        COUNT = 4
    }

    void DrawBackgroundFrame()
    {

        for (int i = 0; i < (int)eFrameParts.COUNT; i++)
        {
            // Builds names such as "FrameTop", which must exist in the sprite collection or the id
            // lookup will not find a sprite.
            string c_Part = "Frame" + ((eFrameParts)i).ToString();
            GameObject c_Object = new GameObject(c_Part);
            tk2dSprite.AddComponent(c_Object, v_CollectionForBackground, v_CollectionForBackground.GetSpriteIdByName(c_Part));
            ComponentExtensions.SetParent(c_Object.transform, mBackgroundGroup);
            switch ((eFrameParts)i)
            {
                // The four offsets (y 244 and -3, x -4 and 323) place the pieces just outside the
                // 0..320 by 0..240 play area.
                case eFrameParts.Top:
                    c_Object.transform.localPosition = new Vector3(
                        ReferenceWidth / 2f,
                        244f,
                        pZ_BACKGROUND_TOP);
                    break;
                case eFrameParts.Bottom:
                    c_Object.transform.localPosition = new Vector3(
                        ReferenceWidth / 2f,
                        -3f,
                        pZ_BACKGROUND_TOP);
                    break;
                case eFrameParts.Left:
                    c_Object.transform.localPosition = new Vector3(
                        -4f,
                        ReferenceHeight / 2f,
                        pZ_BACKGROUND_TOP);
                    break;
                case eFrameParts.Right:
                    c_Object.transform.localPosition = new Vector3(
                        323f,
                        ReferenceHeight / 2f,
                        pZ_BACKGROUND_TOP);
                    break;
            }
        }
    }

    void DrawBackground()
    {
        //Background Gameplay
        float c_BgWidth = 160f;
        float c_BgHeight = 120f;

        // round(640/160) = 4 and round(480/120) = 4, giving a 4x4 grid of tiles.
        int c_CountX = GameUtils.RoundToInt(ReferenceWidth * 2f / c_BgWidth);
        int c_CountY = GameUtils.RoundToInt(ReferenceHeight * 2f / c_BgHeight);
        int c_Index = v_CollectionForBackground.GetSpriteIdByName("Game_Background");

        // The first tile centre is at -80, -60. Columns sit at -80, 80, 240 and 400 and rows at
        // -60, 60, 180 and 300. The grid spans twice the reference size, centred on the play area.
        float c_OffsetX = -ReferenceWidth / 2f + 0.5f * c_BgWidth;
        float c_OffsetY = -ReferenceHeight / 2f + 0.5f * c_BgHeight;

        //Wide Screen
        for (int x = 0; x < c_CountX; x++)
            for (int y = 0; y < c_CountY; y++)
            {
                //Do not shown them in center
                if (x < 1 || x > 2 || y < 1 || y > 2)
                {
                    // Only reached for the 12 outer tiles. The four centre cells (x and y both
                    // 1..2) are skipped.
                    GameObject c_Background = new GameObject("Background" + x + "," + y);
                    tk2dSprite.AddComponent(c_Background, v_CollectionForBackground, c_Index);
                    ComponentExtensions.SetParent(c_Background.transform, mBackgroundGroup);
                    c_Background.transform.localPosition = new Vector3(c_OffsetX + x * c_BgWidth, c_OffsetY + y * c_BgHeight, pZ_BACKGROUND_BOTTOM);
                }
            }

        //Frame
        int c_Index_SolidPixel = v_CollectionForBackground.GetSpriteIdByName("SolidPixel");
        // This scale is applied to the SolidPixel sprite. Each quad is also moved by this amount
        // past its edge of the play area.
        float c_FramePartsScale = 50000f;

        for (int i = 0; i < (int)eFrameParts.COUNT; i++)
        {
            GameObject c_Object = new GameObject("Blackness");
            ComponentExtensions.SetParent(c_Object.transform, mBackgroundGroup);
            c_Object.transform.localScale = new Vector3(c_FramePartsScale, c_FramePartsScale, 1f);
            switch ((eFrameParts)i)
            {
                case eFrameParts.Top:
                    c_Object.transform.localPosition = new Vector3(0, c_FramePartsScale + ReferenceHeight, pZ_BLACK);
                    break;
                case eFrameParts.Bottom:
                    c_Object.transform.localPosition = new Vector3(0, -c_FramePartsScale, pZ_BLACK);
                    break;
                case eFrameParts.Left:
                    c_Object.transform.localPosition = new Vector3(-(c_FramePartsScale), 0, pZ_BLACK);
                    break;
                case eFrameParts.Right:
                    c_Object.transform.localPosition = new Vector3(c_FramePartsScale + ReferenceWidth, 0, pZ_BLACK);
                    break;
            }

            //Create tk2dSprite
            tk2dSprite c_Sprite = tk2dSprite.AddComponent(c_Object, v_CollectionForBackground, c_Index_SolidPixel);
            c_Sprite.color = Color.black;

            //Create Button
            tk2dButton c_Button = c_Object.AddComponent(typeof(tk2dButton)) as tk2dButton;
            c_Button.triggerOnMouseDownInsteadOfUp = true;
            c_Button.buttonDownSprite = string.Empty;
            c_Button.buttonUpSprite = string.Empty;
            c_Button.buttonPressedSprite = string.Empty;
            c_Button.targetScale = 1f;
            c_Button.scaleTime = 0f;
            c_Button.pressedWaitTime = 0f;
            c_Button.ForceUpdateCollider();
        }

    }



    public void ShowLoadscreen()
    {
        //Create Group
        if (mGameObject_Loadscreen != null) return;
        // Returns early while an overlay exists, so only one loadscreen is ever present.
        mGameObject_Loadscreen = new GameObject("Loadscreen");
        GameUtils.ParentToCamera(mGameObject_Loadscreen.transform);
        ComponentExtensions.SetLocalPosition(mGameObject_Loadscreen, ReferenceWidth * 0.5f, ReferenceHeight * 0.5f, pZ_FAR);
        tk2dSprite c_Sprite = tk2dSprite.AddComponent(mGameObject_Loadscreen, v_CollectionForBackground, v_CollectionForBackground.GetSpriteIdByName("SolidPixel"));
        c_Sprite.color = Color.black;
        // Scaled to half the reference size and centred at the middle of the play area.
        mGameObject_Loadscreen.transform.localScale = new Vector3(ReferenceWidth * 0.5f, ReferenceHeight * 0.5f, 1f);
    }

    public void HideLoadscreen()
    {
        // Hidden first because Unity's Destroy takes effect only at the end of the frame. Clearing
        // the field afterwards lets ShowLoadscreen create a new overlay.
        ComponentExtensions.Hide(mGameObject_Loadscreen);
        Destroy(mGameObject_Loadscreen);
        mGameObject_Loadscreen = null;
    }

}
