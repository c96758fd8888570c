// Stand-in for NGUI, the UI package (global namespace, as NGUI has it): the widgets the game uses. It draws
// nothing; it shows the screen as text: a label's new text, a sprite's new name, a slider's new value and each
// played tween group are printed with the object's name. NGUI can't be had here: see README, "Stand-ins".
using System;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;

	public float alpha { get { return color.a; } set { color.a = value; } }
}

public class UILabel : UIWidget
{
	[SerializeField] string label = "";

	public string text
	{
		get { return label; }
		set
		{
			label = value;
			Console.WriteLine("[label] " + name + ": " + value);
		}
	}
}

public class UISprite : UIWidget
{
	[SerializeField] string sprite = "";

	public string spriteName
	{
		get { return sprite; }
		set
		{
			sprite = value;
			Console.WriteLine("[sprite] " + name + ": " + value);
		}
	}
}

public class UISlider : MonoBehaviour
{
	[SerializeField] float position = 1;

	public float value
	{
		get { return position; }
		set
		{
			position = value;
			Console.WriteLine("[slider] " + name + ": " + value);
		}
	}
}

public class UIPanel : MonoBehaviour
{
}

// A tap (the message OnClick) calls onClick, unless the button is disabled or its collider is off: NGUI sends a
// tap only to an enabled collider.
public class UIButton : MonoBehaviour
{
	public Action onClick;

	void OnClick()
	{
		if (enabled && collider != null && collider.enabled)
			onClick();
		else
			Console.WriteLine("[button] " + name + " takes no tap");
	}
}

public class UIScrollView : MonoBehaviour
{
}

// Centers the scroll view it belongs to on this object when clicked (ChapterView clicks the level shown).
public class UICenterOnClick : MonoBehaviour
{
	void OnClick()
	{
		Transform view = GetComponentInParent<UIScrollView>().transform;
		view.localPosition = new Vector3(-transform.localPosition.x, view.localPosition.y, view.localPosition.z);
	}
}

// Runs from its start to its end over its duration (real time, as NGUI does), then calls onFinished.
public abstract class UITweener : MonoBehaviour
{
	float factor = -1;

	public int tweenGroup;
	public float duration = 1;
	public Action onFinished;

	public void Play()
	{
		factor = 0;
	}

	void Update()
	{
		if (factor < 0)
			return;
		factor = duration > 0 ? Mathf.Clamp01(factor + Time.unscaledDeltaTime / duration) : 1;
		Sample(factor);
		if (factor >= 1)
		{
			factor = -1;
			if (onFinished != null)
				onFinished();
		}
	}

	protected abstract void Sample(float factor);
}

public class TweenPosition : UITweener
{
	public Vector3 from, to;

	protected override void Sample(float factor) { transform.localPosition = Vector3.Lerp(from, to, factor); }
}

public class TweenColor : UITweener
{
	public Color from = Color.white, to = Color.white;

	protected override void Sample(float factor)
	{
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null)
			widget.color = Color.Lerp(from, to, factor);
	}
}

public static class NGUITools
{
	// Plays the tweeners of the group on the object and its children.
	public static void PlayTweens(GameObject go, bool includeInactive = false, int group = 0)
	{
		Console.WriteLine("[tween] " + go.name + " group " + group);
		foreach (UITweener tweener in go.GetComponentsInChildren<UITweener>(includeInactive))
			if (tweener.tweenGroup == group)
				tweener.Play();
	}

	public static void PlaySound(AudioClip clip, float volume = 1)
	{
		if (clip != null)
			Console.WriteLine("[sound] " + clip.name);
	}
}
