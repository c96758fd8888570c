/*
 * In-game HUD singleton that sets up checkpoint switching, changes HUD screens through HUDModel,
 * shows the level summary and the timer, and lets game code subscribe to the view's button and
 * slider events through Add/Remove pairs. A second instance destroys its own GameObject in Awake.
 */
using System;
using UnityEngine;

public class HUDController : MonoBehaviour 
{
	static private HUDController _instance;

    [SerializeField]
    Player player;
    [SerializeField]
    CheckpointSwitcher checkpointsSwitcher;

	public static HUDController Instance
	{
		get { return _instance; }
	}

	#region Components
	HUDView view;
	HUDModel model;

	/// <summary>
	/// Writes go to HUDModel, which notifies its listeners only when the screen changes.
	/// </summary>
	public HUDScreen CurrentScreen 
	{ 
		get {return model.CurrentScreen; }
		set {model.CurrentScreen = value; }
	}

	public HUDView View
	{
		get { return view; }
	}

	#endregion
	[SerializeField]
	SummaryView summary;

	[SerializeField]
	UILabel timerLabel;
	[SerializeField]
	GameObject timerObject;

	#region MonoActions

	void Awake()
	{
		if(_instance != null)
		{
			Destroy(this.gameObject);
		}
		else
		{
			_instance = this;

			view = GetComponent<HUDView>();
			model = GetComponent<HUDModel>();

            // The switch buttons are shown only when a switcher exists and has at least two
            // checkpoints; otherwise Setup is never called.
            if (checkpointsSwitcher == null || checkpointsSwitcher.Checkpoints.Count <= 1)
            {
                view.HideCheckpointSwitchButtons();
            }
            else
            {
                checkpointsSwitcher.Setup(this.player);
                view.ShowCheckpointSwitchButtons();
            }
		}
	}

	void Start()
	{
		// Set in Start, after every component's Awake and OnEnable, so listeners on HUDModel are
		// already attached.
		this.CurrentScreen = HUDScreen.HUD;
	}

    public void PreviousCheckpoint()
    {
        // Does nothing when no switcher is assigned.
        if (checkpointsSwitcher != null)
        {
            checkpointsSwitcher.GoToPrevious();
        }
    }

    public void NextCheckpoint()
    {
        if (checkpointsSwitcher != null)
        {
            checkpointsSwitcher.GoToNext();
        }
    }

	#endregion

	#region Public Methods
	public void ShowDeadScreen()
	{
		// Raises no screen change event if the HUD is already on this screen.
		this.CurrentScreen = HUDScreen.DEAD_SCREEN;
	}
	public void ShowSummary(int _level, LevelScore _score)
	{
		// The summary is filled before the screen switch raises its change event.
		summary.SetSummary(_level, _score);
		this.CurrentScreen = HUDScreen.SUMMARY;
	}

	public void ShowTimer()
	{
		// Only toggles the timer's GameObject; SetTimer writes the text, in whatever format the
		// caller passes.
		timerObject.SetActive(true);
	}

	public void HideTimer()
	{
		timerObject.SetActive(false);
	}

	public void SetTimer(string time)
	{
		timerLabel.text = time;
	}
	#endregion

	#region Event subscription
	//PLAY AGAIN
	public void AddOnPlayAgainHandler(Action handler)
	{
		// Each pair forwards to the matching view event, so view must have been set in Awake
		// before any subscription.
		view.OnPlayAgainSelected += handler;
	}
	public void RemoveOnPlayAgainHandler(Action handler)
	{
		view.OnPlayAgainSelected -= handler;
	}
	
	//MAIN MENU
	public void AddOnMainMenuSelectedHandler(Action handler)
	{
		view.OnMainMenuSelected += handler;
	}
	public void RemoveOnMainMenuSelectedHandler(Action handler)
	{
		view.OnMainMenuSelected -= handler;
	}
	
	//NEXT LEVEL
	public void AddOnPlayNextHandler(Action handler)
	{
		view.OnNextLevelSelected += handler;
	}
	public void RemoveOnPlayNextHandler(Action handler)
	{
		view.OnNextLevelSelected -= handler;
	}
	
	//RESTART
	public void AddOnRestartHandler(Action handler)
	{
		view.OnRestartSelected += handler;
	}
	public void RemoveOnRestartHandler(Action handler)
	{
		view.OnRestartSelected -= handler;
	}
	
	//RESUME
	public void AddOnResumeHandler(Action handler)
	{
		view.OnResumeSelected += handler;
	}
	public void RemoveOnResumeHandler(Action handler)
	{
		view.OnResumeSelected -= handler;
	}

	//PAUSE
	public void AddOnPauseHandler(Action handler)
	{
		view.OnPauseSelected += handler;
	}
	public void RemoveOnPauseHandler(Action handler)
	{
		view.OnPauseSelected -= handler;
	}

	//VOLUME
	public void AddOnVolumeChangeHandler(Action<float> handler)
	{
		view.OnVolumeChanged += handler;
	}
	public void RemoveOnVolumeChangeHandler(Action<float> handler)
	{
		view.OnVolumeChanged -= handler;
	}
	
	//BRIGHTNESS
	public void AddOnBrightnessChangeHandler(Action<float> handler)
	{
		view.OnBrightnessChanged += handler;
	}
	public void RemoveOnBrightnessChangeHandler(Action<float> handler)
	{
		view.OnBrightnessChanged -= handler;
	}

	//Facebook Share
	public void AddOnFacebookShareHandler(Action handler)
	{
		view.OnFacebookShareSelected += handler;
	}
	public void RemoveOnFacebookShareHandler(Action handler)
	{
		view.OnFacebookShareSelected -= handler;
	}
	#endregion
}
