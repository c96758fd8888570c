using UnityEngine;

/// <summary>
/// Extension methods for GameObject class.
/// </summary>
public static class GameObjectExtension
{
	/// <summary>
	/// Plays the clip on the object's audio source, adding one if it has none.
	/// </summary>
	public static void PlaySound(this GameObject _gameObject, AudioClip _clip, bool _loop = false, float _volume = 1)
	{
		if (_clip == null)
			return;

		AudioSource source = _gameObject.audio;
		if (source == null)
			source = _gameObject.AddComponent<AudioSource>();

		source.clip = _clip;
		source.loop = _loop;
		source.volume = _volume;
		source.Play();
	}

	/// <summary>
	/// Stops the sound played on the object.
	/// </summary>
	public static void StopPlayingSounds(this GameObject _gameObject)
	{
		if (_gameObject.audio != null)
			_gameObject.audio.Stop();
	}
}
