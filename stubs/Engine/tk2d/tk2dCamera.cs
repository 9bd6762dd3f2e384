// Stand-in for 2D Toolkit's tk2dCamera, with the game's resolution statics. The camera object's scale is the zoom
// from the native resolution to the screen: the largest whole factor in pixel-perfect mode, the exact factor that
// fills the screen in fullscreen (stretched) mode.
using UnityEngine;

public class tk2dCamera : MonoBehaviour
{
	public static tk2dCamera inst;

	/// <summary>Fullscreen (stretched) display chosen in the options; otherwise pixel perfect.</summary>
	public static bool pOptionsResolutionFullscreen;

	public int nativeResolutionWidth = 320;
	public int nativeResolutionHeight = 240;

	/// <summary>True when the largest resolution zooms the native one by a whole factor, so both display modes look the same.</summary>
	public static bool pResolutionMaximumIsEqualPixelPerfect
	{
		get
		{
			int width = Screen.width;
			int height = Screen.height;
			Resolution[] resolutions = Screen.resolutions;
			if (resolutions != null && resolutions.Length > 0)
			{
				width = resolutions[resolutions.Length - 1].width;
				height = resolutions[resolutions.Length - 1].height;
			}
			float zoom = FillZoom(width, height, NativeWidth, NativeHeight);
			return zoom == Mathf.Floor(zoom);
		}
	}

	private static int NativeWidth
	{
		get { return inst != null ? inst.nativeResolutionWidth : 320; }
	}

	private static int NativeHeight
	{
		get { return inst != null ? inst.nativeResolutionHeight : 240; }
	}

	private static float FillZoom(int width, int height, int nativeWidth, int nativeHeight)
	{
		return Mathf.Min((float)width / nativeWidth, (float)height / nativeHeight);
	}

	private void Awake()
	{
		inst = this;
		UpdateCameraMatrix();
	}

	/// <summary>Sets the zoom (the camera object's scale) for the current screen size and display mode.</summary>
	public void UpdateCameraMatrix()
	{
		float zoom = FillZoom(Screen.width, Screen.height, nativeResolutionWidth, nativeResolutionHeight);
		if (!pOptionsResolutionFullscreen)
		{
			zoom = Mathf.Max(1f, Mathf.Floor(zoom));
		}
		transform.localScale = new Vector3(zoom, zoom, 1f);
	}
}
