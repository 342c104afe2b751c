using UnityEngine;

/// <summary>
/// Fits the camera to screens larger than the art was made for.
/// </summary>
public class iPadCameraAdjust : MonoBehaviour
{
	public const int PixelPerfectHeight = 640;

	public static bool IsLargerThanPixelPerfect()
	{
		return Screen.height > PixelPerfectHeight;
	}

	/// <summary>
	/// How far the view moves to keep the art's bottom edge on screen.
	/// </summary>
	public double PositionAdjustment()
	{
		if (!IsLargerThanPixelPerfect())
			return 0.0;
		return (Screen.height - PixelPerfectHeight) / (double)Screen.height * GetComponent<Camera>().orthographicSize;
	}
}
