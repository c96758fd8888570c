/*
 * Menu singleton that picks the first menu screen at scene start, hands level data to the chapter
 * view, and lets other code subscribe to the view's button and slider events through Add/Remove
 * pairs. A second instance destroys its own GameObject in Awake.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(GUIView))]
[RequireComponent(typeof(GUIModel))]
public class GUIController : MonoBehaviour
{
	static private GUIController instance;

	GUIModel model;
	GUIView view;

	[SerializeField]
	ChapterView chapterView;

	public static GUIController Instance
	{
		get { return instance; }
	}

	public int CurrentLevel
	{
		get
		{
			return chapterView.CurrentLevel;
		}
	}

	public GUIView View
	{
		get { return view; }
	}

	void Awake()
	{
		if(instance != null)
		{
			Destroy(this.gameObject);
		}
		else
		{
			instance = this;

			view = GetComponent<GUIView>();
			model = GetComponent<GUIModel>();
		}
	}
	
	void Start()
	{
		// A negative LastLevel or the ShowMainMenu flag opens the main menu; the flag is cleared
		// so it applies only once.
		if(GameManager.Instance.LastLevel < 0 || GameManager.Instance.ShowMainMenu == true)
		{
			model.CurrentMenu = MenuScreen.MAIN;
			GameManager.Instance.ShowMainMenu = false;
		}
		else if(GameManager.Instance.IsTrial == true && GameManager.Instance.LastLevel + 1 == GameManager.Instance.MaxLevelsForTrial)
		{
			// A trial player who has just finished the last trial level is sent to the credits.
			model.CurrentMenu = MenuScreen.CREDITS;
		}
		else
		{
			model.CurrentMenu = MenuScreen.CHAPTERS;
		}

		// Passes the level after the one last played as the level to show; ChapterView pulls it
		// back to the best unlocked level when needed.
		chapterView.SetData(GameManager.Instance.LevelsData, GameManager.Instance.LastLevel + 1, GameManager.Instance.JustBegan);
		// JustBegan is consumed here, so later menu loads show the requested level instead of the
		// best unlocked one.
		if(GameManager.Instance.JustBegan == true)
			GameManager.Instance.JustBegan = false;
	}

	/// <summary>
	/// Subscriptions go straight onto the view's events, so Awake must have run first.
	/// </summary>
	public void AddOnPlayCurrentLevelHandler(Action handler)
	{
		view.OnPlayCurrentLevel += handler;
	}
	public void RemoveOnPlayCurrentLevelHandler(Action handler)
	{
		view.OnPlayCurrentLevel -= handler;
	}
	
	public void AddOnVolumeChangeHandler(Action<float> handler)
	{
		view.OnVolumeChanged += handler;
	}
	public void RemoveOnVolumeChangeHandler(Action<float> handler)
	{
		view.OnVolumeChanged -= handler;
	}
	
	public void AddOnBrightnessChangeHandler(Action<float> handler)
	{
		view.OnBrightnessChanged += handler;
	}
	public void RemoveOnBrightnessChangeHandler(Action<float> handler)
	{
		view.OnBrightnessChanged -= handler;
	}
	
	public void AddOnTwitterSelectedHandler(Action handler)
	{
		view.OnTwitterSelected += handler;
	}
	public void RemoveOnTwitterSelectedHandler(Action handler)
	{
		view.OnTwitterSelected -= handler;
	}
	
	public void AddOnFacebookSelectedHandler(Action handler)
	{
		view.OnFacebookSelected += handler;
	}
	public void RemoveOnFacebookSelectedHandler(Action handler)
	{
		view.OnFacebookSelected -= handler;
	}
	
	public void AddOnGCSelectedHandler(Action handler)
	{
		view.OnGameCenterSelected += handler;
	}
	public void RemoveOnGCSelectedHandler(Action handler)
	{
		view.OnGameCenterSelected -= handler;
	}
}
