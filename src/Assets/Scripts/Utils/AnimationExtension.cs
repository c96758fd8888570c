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
/// Extension methods for Animation class.
/// </summary>
public static class AnimationExtension
{
	/// <summary>
	/// Plays animation and then resets it to begining with 1 frame animation.
	/// </summary>
	/// <param name="animation"></param>
	public static void ResetToBegining(this Animation animation)
	{
		// Rewind followed by Sample applies the first frame's pose while the clip is playing. Stop
		// then leaves the object at that pose.
		animation.Play();
		animation.Rewind();
		animation.Sample();
		animation.Stop();
	}
}
