/*
 * Sorts the device into large or small by physical screen diagonal, storing the result in a static
 * flag other code reads through IsDeviceLarge, and halves texture resolution on screens whose
 * longest side is 960 pixels or less. It also stops the screen from sleeping.
 */
#region

using UnityEngine;

#endregion

#region

#endregion

#region

#endregion

#region

#endregion

/// <summary>
/// Class to detect device resolution.
/// </summary>
public class DeviceSizeDetector : MonoBehaviour
{
	#region Parameters

	[SerializeField]
	bool
		useLargeForEditor = true;

	static bool
		isDeviceLarge = false;

	#endregion

	public DeviceSizeDetector()
	{
	}

	#region Properties

	public static bool IsDeviceLarge { get { return isDeviceLarge;}}

	#endregion

	#region Unity methods

	void Start ()
	{
		Debug.Log ("INIT DEVICE CHECK");
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		DetectSize();
	}

	#endregion

	#region Private methods

	void DetectSize ()
	{
		// Defaults to large, which is kept when the DPI is unknown (zero).
		isDeviceLarge = true;
		
		float dpi = Screen.dpi;
		
		if (dpi == 0)
		{
			Debug.Log ("Device DPI not set");
		}
		else 
		{
			float widthDpi = Screen.width / dpi;
			float heightDpi = Screen.height / dpi;
			// Diagonal in inches, e.g. 1136x640 at 326 dpi gives about 3.5 and 2.0, so roughly
			// 4.0, which is under 6 and counts as small.
			float diagonalDpi =  Mathf.Sqrt(Mathf.Pow(widthDpi, 2) + Mathf.Pow(heightDpi, 2));
			
			if (diagonalDpi < 6)
			{
				isDeviceLarge = false;
			}
		}

		// detection of large screen resolution in other way

		float longestSide = Screen.width;
		if(longestSide < Screen.height)
		{
			longestSide = Screen.height;
		}			

		// This check uses pixels only and runs whatever the size flag says.
		if(longestSide <= 960)
		{
			// half res textures
			QualitySettings.masterTextureLimit = 1;
		}
		Debug.Log ("Device Size: " + (isDeviceLarge ? "LARGE" : "small"));
	}
	#endregion
}
