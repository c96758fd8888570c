// The user's input, one command a line, handed to the game as Unity and NGUI would: taps, sliders, scrolling,
// contacts, the pointer's drag, and time passing. Each command but wait plays one frame.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Commands
{
	static Vector3? playerSeenAt;

	public static void Run(string line)
	{
		string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return;
		Console.WriteLine("> " + line);
		try
		{
			if (!Execute(words))
				Console.WriteLine("unknown command: " + line);
		}
		catch (Exception exception) when (exception is FormatException || exception is IndexOutOfRangeException || exception is ArgumentException)
		{
			Console.WriteLine(exception.Message);
		}
		// Where Stella stands on the screen, when she has moved.
		GameObject player = GameObject.Find("Player");
		if (player != null && player.transform.position != playerSeenAt)
		{
			playerSeenAt = player.transform.position;
			Console.WriteLine("[player] at " + playerSeenAt);
		}
	}

	static bool Execute(string[] words)
	{
		switch (words[0])
		{
			case "wait":
				Host.Step(Number(words[1]));
				return true;
			case "drag":
				Drag(new Vector3(Number(words[1]), Number(words[2])), new Vector3(Number(words[3]), Number(words[4])));
				return true;
			case "click":
				// A tap on the button that calls this, when there is one (the Play button calls GUI's PlayCurrentLevel).
				GameObject clicked = Find(words[1]);
				UIButton button = UnityEngine.Object.FindObjectsOfType<UIButton>().FirstOrDefault(b =>
					b.onClick != null && b.onClick.Method.Name == words[2] && ((Component)b.onClick.Target).gameObject == clicked);
				if (button != null)
					button.SendMessage("OnClick");
				else
					clicked.SendMessage(words[2], words.Length > 3 ? (object)Number(words[3]) : null);
				break;
			case "slide":
				Find(words[1]).GetComponent<UISlider>().value = Number(words[2]);
				break;
			case "scroll":
				// NGUI's scroll view stays within its content: from its first child to its last one.
				Transform view = Find(words[1]).transform;
				float[] content = Enumerable.Range(0, view.childCount).Select(i => -view.GetChild(i).localPosition.x).ToArray();
				view.localPosition = new Vector3(Mathf.Clamp(Number(words[2]), content.Min(), content.Max()), view.localPosition.y, view.localPosition.z);
				break;
			case "touch":
			case "leave":
				Host.Trigger(Collider(Find(words[1]), true), Collider(Find(words[2]), false), words[0] == "touch");
				break;
			case "hit":
				Hit(Collider(Find(words[1]), false), Collider(Find(words[2]), false), Number(words[3]));
				break;
			default:
				return false;
		}
		Host.Step();
		return true;
	}

	static float Number(string word)
	{
		return float.Parse(word, CultureInfo.InvariantCulture);
	}

	static GameObject Find(string name)
	{
		GameObject go = GameObject.Find(name);
		if (go == null)
			throw new ArgumentException("no object named " + name);
		return go;
	}

	// The object's own trigger (or solid) collider, or the first one among its children.
	static Collider Collider(GameObject go, bool trigger)
	{
		Collider collider = go.GetComponentsInChildren<Collider>().OrderBy(c => c.isTrigger != trigger).FirstOrDefault();
		if (collider == null)
			throw new ArgumentException(go.name + " has no collider");
		return collider;
	}

	// The other runs into the object at the given speed.
	static void Hit(Collider target, Collider other, float speed)
	{
		Vector3 direction = (target.transform.position - other.transform.position).normalized;
		if (other.attachedRigidbody != null)
			other.attachedRigidbody.velocity = direction * speed;
		Host.Collide(target, other, -direction * speed, target.transform.position, -direction);
	}

	// Presses the pointer at one screen point, moves it to the other, releases it; the wind blows along the path.
	static void Drag(Vector3 from, Vector3 to)
	{
		for (int i = 0; i <= 10; i++)
		{
			Host.Pointer(Vector3.Lerp(from, to, i / 10f), true);
			Host.Step();
		}
		Host.Pointer(to, false);
		Host.Step();
		for (int i = 0; i < 500 && WindPathController.Instance != null && WindPathController.Instance.IsProcessing; i++)
			Host.Step();
		GameObject player = GameObject.Find("Player");
		if (player != null)
			Console.WriteLine("[wind] Player velocity " + player.GetComponent<Rigidbody>().velocity);
	}
}
