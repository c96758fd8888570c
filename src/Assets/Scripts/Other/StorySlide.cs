/*
 * Per-slide data for SlidesManager: the camera whose position and size the main camera copies, the
 * voice-over clip, caption texts with their switch times, and camera zoom, shake and rotation
 * settings. The component stores values only; SlidesManager reads them through the read-only
 * properties when the slide is instantiated.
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

public class StorySlide : MonoBehaviour
{
	#region Parameters

	[SerializeField]
	Camera
		cam;
	[SerializeField]
	AudioClip
		voiceOver;
	[SerializeField]
	string[]
		texts;
	/// <summary>
	/// Times in seconds from the start of the voice-over; entry i is the time caption i is replaced
	/// by caption i+1.
	/// </summary>
	[SerializeField]
	float[]
		textBreakTimes;

	[SerializeField]
	bool
		shakeCamera;
	[SerializeField]
	bool
		rotateCamera;
	[SerializeField]
	EaseType
		easingType;
	/// <summary>
	/// SlidesManager multiplies the camera size by 2 minus this value, so 1 keeps the size and
	/// higher values zoom in.
	/// </summary>
	[SerializeField, Range(1, 2)]
	float
		startZoom  = 1.0f;
	[SerializeField, Range(1, 2)]
	float
		endZoom = 1.0f;

	[SerializeField]
	float
		shakeIntensity = 1.0f;
	/// <summary>
	/// Seconds between new random shake targets.
	/// </summary>
	[SerializeField]
	float
		shakeTime = 0.2f;

	#endregion

	#region Constructors

	#endregion

	#region Properties

	public EaseType EasingType { get { return easingType; } }
	public float ShakeTime { get { return shakeTime; } }
	public float ShakeIntensity { get { return shakeIntensity; } }
	public bool ShakeCamera { get { return shakeCamera; } }
	public bool RotateCamera { get { return rotateCamera; } }
	public float StartZoom { get { return startZoom; } }
	public float EndZoom { get { return endZoom; } }
	public Camera Cam { get { return cam; } }
	public AudioClip VoiceOver 
	{ 
		get { return voiceOver; }
	}
	public string[] Texts { get { return texts; } }
	public float[] TextBreakTimes { get { return textBreakTimes; } }

	#endregion
}
