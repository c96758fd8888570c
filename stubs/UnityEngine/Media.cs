// Stand-in for Unity's rendering and sound components (Renderer, Material, textures, Camera, Light,
// ParticleSystem, Animation, AudioClip, AudioSource). Nothing is drawn or heard: each keeps the values set on
// it, and a sound plays for its clip's length of game time. Unity itself can't be had here: see README.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material ownMaterial;

		public bool enabled = true;
		public Material material { get { return ownMaterial ?? (ownMaterial = new Material()); } set { ownMaterial = value; } }
	}

	public class MeshRenderer : Renderer
	{
	}

	// A material keeps the values of its shader's properties.
	public class Material : Object
	{
		readonly Dictionary<string, object> properties = new Dictionary<string, object>();

		T Get<T>(string property, T fallback)
		{
			object value;
			return properties.TryGetValue(property, out value) ? (T)value : fallback;
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return Get("_MainTex scale", new Vector2(1, 1)); } set { properties["_MainTex scale"] = value; } }
		public Vector2 mainTextureOffset { get { return Get("_MainTex offset", Vector2.zero); } set { SetTextureOffset("_MainTex", value); } }

		public Color GetColor(string property) { return Get(property, Color.white); }
		public void SetColor(string property, Color value) { properties[property] = value; }
		public Texture GetTexture(string property) { return Get<Texture>(property, null); }
		public void SetTexture(string property, Texture value) { properties[property] = value; }
		public float GetFloat(string property) { return Get(property, 0f); }
		public void SetFloat(string property, float value) { properties[property] = value; }
		public void SetTextureOffset(string property, Vector2 offset) { properties[property + " offset"] = offset; }
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { }

		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }
	}

	public class RenderTexture : Texture
	{
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5;

		// The first enabled camera tagged "MainCamera".
		public static Camera main
		{
			get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera"); }
		}

		// An orthographic camera: the screen spans twice orthographicSize in height, around the camera.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float x = (position.x / Screen.width * 2 - 1) * orthographicSize * Screen.width / Screen.height;
			float y = (position.y / Screen.height * 2 - 1) * orthographicSize;
			return transform.position + transform.rotation * new Vector3(x, y, position.z);
		}
	}

	public class Light : Behaviour
	{
		public float intensity = 1;
	}

	public class ParticleSystem : Component
	{
		public bool enableEmission = true, isPlaying;

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	// Plays its default clip, or one by name, until stopped.
	public class Animation : Behaviour
	{
		string playing;

		public bool isPlaying { get { return playing != null; } }

		public void Play() { playing = ""; }
		public void Play(string clip) { playing = clip; }
		public void Stop() { playing = null; }
		public bool IsPlaying(string clip) { return playing == clip; }
		public void Rewind() { }
		public void Sample() { }
	}

	public class AudioClip : Object
	{
		public float length { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
		{
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	public enum AudioRolloffMode { Logarithmic, Linear }

	public class AudioSource : Behaviour
	{
		bool played;
		float playedAt;

		public AudioClip clip;
		public float volume = 1, pitch = 1, time;
		public bool loop, bypassEffects;
		public AudioRolloffMode rolloffMode;

		// Playing until the clip's length (from time on) of game time has passed, unless it loops.
		public bool isPlaying { get { return played && clip != null && (loop || Time.time - playedAt < clip.length - time); } }

		public void Play()
		{
			played = true;
			playedAt = Time.time;
		}

		public void Stop()
		{
			played = false;
			time = 0;
		}
	}
}
