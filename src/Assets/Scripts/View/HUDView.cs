using System;
#if UNITY_4_3
using Facebook.MiniJSON;
#else
#endif
using UnityEngine;

public class HUDView : MonoBehaviour
{
	private HUDModel model;
	
	[SerializeField]
	private int currentHintIndex = -1;
	[SerializeField]
	private GameObject checkpointSwitchButtons;
	
	[SerializeField] private GameObject hud;
	[SerializeField] private GameObject pause;
	[SerializeField] private GameObject settings;
	[SerializeField] private GameObject deadScreen;
	[SerializeField] private GameObject summary;
	
	[SerializeField] private UISlider brightnessSlider;
	[SerializeField] private UISlider volumeSlider;
	
	[SerializeField] private Transform pauseSprite;
	[SerializeField] private Transform[] hintTweens;
	
	protected bool isHintImageDisplayed = false;
	protected float hintImageHideTime;
	
	public GameObject hintTween;
	
	protected float hintTime = 6;
	
	public event Action OnPauseSelected;
	public event Action OnResumeSelected;
	public event Action OnMainMenuSelected;
	public event Action OnRestartSelected;
	public event Action OnNextLevelSelected;
	public event Action OnPlayAgainSelected;
	public event Action OnFacebookShareSelected;
	public event Action<HUDScreen> OnScreenChangeRequest;
	public event Action<float> OnBrightnessChanged;
	public event Action<float> OnVolumeChanged;
	
	private HUDScreen lastScreen;
	
	public UISlider Brightness { get { return brightnessSlider; } }
	
	public UISlider Volume { get { return volumeSlider; } }
	
	void Awake()
	{
		model = GetComponent<HUDModel>();
		
		pauseSprite.localPosition = Vector3.zero;
	}
	
	void Start ()
	{
		if(GameManager.Instance != null)
		{
			volumeSlider.value = GameManager.Instance.Volume;
			brightnessSlider.value = GameManager.Instance.Brightness;
		}
	}
	
	void OnEnable()
	{
		model.OnScreenChanged += HandleOnMenuScreenChanged;
	}
	
	void OnDisable()
	{
		model.OnScreenChanged -= HandleOnMenuScreenChanged;
	}

	private void HandleOnMenuScreenChanged (HUDScreen screen)
	{
		DeactivateScreen(this.lastScreen);
		ActivateScreen(screen);
	}
	
	private void DeactivateScreen(HUDScreen _screen)
	{
		GameObject screenObject = GetScreenObject(_screen);
		if(screenObject != null)
		{
			NGUITools.PlayTweens(screenObject, true, 9);
		}
	}
	
	private void ActivateScreen(HUDScreen _screen)
	{
		GameObject screenObject = GetScreenObject(_screen);
		if(screenObject != null)
		{
			NGUITools.PlayTweens(screenObject, true, 10);
		}
		
		lastScreen = _screen;
	}
	
	private GameObject GetScreenObject(HUDScreen _screen)
	{
		switch(_screen)
		{
			case HUDScreen.HUD:
				return hud;
			case HUDScreen.PAUSE:
				return pause;
			case HUDScreen.SETTINGS:
				return settings;
			case HUDScreen.SUMMARY:
				return summary;
			case HUDScreen.DEAD_SCREEN:
				return deadScreen;
		}
		return null;
	}
	
	public void VolumeChanged(float _value)
	{
		if(OnVolumeChanged != null)
		{
			OnVolumeChanged(_value);
		}
	}
	
	public void BrightnessChanged(float _value)
	{
		if(OnBrightnessChanged != null)
		{
			OnBrightnessChanged(_value);
		}
	}
	
	public void Pause()
	{
		if(OnPauseSelected != null)
		{
			OnPauseSelected();
		}
	}
	
	public void Resume()
	{
		if(OnResumeSelected != null)
		{
			OnResumeSelected();
		}
	}

	protected string getFBURL(int levelID) {
		string[] data = {
			"http://hrefshare.com/39ead",
			"http://hrefshare.com/046d",
			"http://hrefshare.com/b0260",
			"http://hrefshare.com/06e34",
			"http://hrefshare.com/1eb8",
			"http://hrefshare.com/11119",
			"http://hrefshare.com/10f8e",
			"http://hrefshare.com/f1304",
			"http://hrefshare.com/001c",
			"http://hrefshare.com/be2cd",
			"http://hrefshare.com/b9d99",
			"http://hrefshare.com/776a3"
		};

		return data[levelID];
	}

	protected string getPINTRESTURL(int levelID) {
		string[] data = {
			"https://pinterest.com/pin/create/button/?url=http://www.windgame.example/&media=http://windgame.example/kolaze/1kolaz1024x768.png&description=Stella%E2%80%99s%20Journey%20is%20a%20fairy%20tale%20style%20adventure%20platformer%20where%20you%20play%20as%20The%20Wind%20that%20helps%20Stella%20get%20past%20a%20wide%20variety%20of%20deadly%20traps,%20enemies,%20and%20physics-based%20puzzles%20in%20diverse%20and%20handcrafted%20environments.%0AAvailable%20on%20iOS%20and%20Google%20Play.%20Visit%20http://www.windgame.example/%20to%20play%20the%20game.%0A",
			"https://pinterest.com/pin/create/button/?url=http://www.windgame.example/&media=http://windgame.example/kolaze/2kolaz1024x768.png&description=Stella%E2%80%99s%20Journey%20is%20a%20fairy%20tale%20style%20adventure%20platformer%20where%20you%20play%20as%20The%20Wind%20that%20helps%20Stella%20get%20past%20a%20wide%20variety%20of%20deadly%20traps,%20enemies,%20and%20physics-based%20puzzles%20in%20diverse%20and%20handcrafted%20environments.%0AAvailable%20on%20iOS%20and%20Google%20Play.%20Visit%20http://www.windgame.example/%20to%20play%20the%20game.%0A",
			"https://pinterest.com/pin/create/button/?url=http://www.windgame.example/&media=http://windgame.example/kolaze/3kolaz1024x768.png&description=Stella%E2%80%99s%20Journey%20is%20a%20fairy%20tale%20style%20adventure%20platformer%20where%20you%20play%20as%20The%20Wind%20that%20helps%20Stella%20get%20past%20a%20wide%20variety%20of%20deadly%20traps,%20enemies,%20and%20physics-based%20puzzles%20in%20diverse%20and%20handcrafted%20environments.%0AAvailable%20on%20iOS%20and%20Google%20Play.%20Visit%20http://www.windgame.example/%20to%20play%20the%20game.%0A",
			"https://pinterest.com/pin/create/button/?url=http://www.windgame.example/&media=http://windgame.example/kolaze/4kolaz1024x768.png&description=Stella%E2%80%99s%20Journey%20is%20a%20fairy%20tale%20style%20adventure%20platformer%20where%20you%20play%20as%20The%20Wind%20that%20helps%20Stella%20get%20past%20a%20wide%20variety%20of%20deadly%20traps,%20enemies,%20and%20physics-based%20puzzles%20in%20diverse%20and%20handcrafted%20environments.%0AAvailable%20on%20iOS%20and%20Google%20Play.%20Visit%20http://www.windgame.example/%20to%20play%20the%20game.%0A",
			"https://pinterest.com/pin/create/button/?url=http://www.windgame.example/&media=http://windgame.example/kolaze/5kolaz1024x768.png&description=Stella%E2%80%99s%20Journey%20is%20a%20fairy%20tale%20style%20adventure%20platformer%20where%20you%20play%20as%20The%20Wind%20that%20helps%20Stella%20get%20past%20a%20wide%20variety%20of%20deadly%20traps,%20enemies,%20and%20physics-based%20puzzles%20in%20diverse%20and%20handcrafted%20environments.%0AAvailable%20on%20iOS%20and%20Google%20Play.%20Visit%20http://www.windgame.example/%20to%20play%20the%20game.%0A",
			"https://pinterest.com/pin/create/button/?url=http://www.windgame.example/&media=http://windgame.example/kolaze/6kolaz1024x768.png&description=Stella%E2%80%99s%20Journey%20is%20a%20fairy%20tale%20style%20adventure%20platformer%20where%20you%20play%20as%20The%20Wind%20that%20helps%20Stella%20get%20past%20a%20wide%20variety%20of%20deadly%20traps,%20enemies,%20and%20physics-based%20puzzles%20in%20diverse%20and%20handcrafted%20environments.%0AAvailable%20on%20iOS%20and%20Google%20Play.%20Visit%20http://www.windgame.example/%20to%20play%20the%20game.%0A",
			"https://pinterest.com/pin/create/button/?url=http://www.windgame.example/&media=http://windgame.example/kolaze/7kolaz1024x768.png&description=Stella%E2%80%99s%20Journey%20is%20a%20fairy%20tale%20style%20adventure%20platformer%20where%20you%20play%20as%20The%20Wind%20that%20helps%20Stella%20get%20past%20a%20wide%20variety%20of%20deadly%20traps,%20enemies,%20and%20physics-based%20puzzles%20in%20diverse%20and%20handcrafted%20environments.%0AAvailable%20on%20iOS%20and%20Google%20Play.%20Visit%20http://www.windgame.example/%20to%20play%20the%20game.%0A",
			"https://pinterest.com/pin/create/button/?url=http://www.windgame.example/&media=http://windgame.example/kolaze/9kolaz1024x768.png&description=Stella%E2%80%99s%20Journey%20is%20a%20fairy%20tale%20style%20adventure%20platformer%20where%20you%20play%20as%20The%20Wind%20that%20helps%20Stella%20get%20past%20a%20wide%20variety%20of%20deadly%20traps,%20enemies,%20and%20physics-based%20puzzles%20in%20diverse%20and%20handcrafted%20environments.%0AAvailable%20on%20iOS%20and%20Google%20Play.%20Visit%20http://www.windgame.example/%20to%20play%20the%20game.%0A",
			"https://pinterest.com/pin/create/button/?url=http://www.windgame.example/&media=http://windgame.example/kolaze/8kolaz1024x768.png&description=Stella%E2%80%99s%20Journey%20is%20a%20fairy%20tale%20style%20adventure%20platformer%20where%20you%20play%20as%20The%20Wind%20that%20helps%20Stella%20get%20past%20a%20wide%20variety%20of%20deadly%20traps,%20enemies,%20and%20physics-based%20puzzles%20in%20diverse%20and%20handcrafted%20environments.%0AAvailable%20on%20iOS%20and%20Google%20Play.%20Visit%20http://www.windgame.example/%20to%20play%20the%20game.%0A",
			"https://pinterest.com/pin/create/button/?url=http://www.windgame.example/&media=http://windgame.example/kolaze/10kolaz1024x768.png&description=Stella%E2%80%99s%20Journey%20is%20a%20fairy%20tale%20style%20adventure%20platformer%20where%20you%20play%20as%20The%20Wind%20that%20helps%20Stella%20get%20past%20a%20wide%20variety%20of%20deadly%20traps,%20enemies,%20and%20physics-based%20puzzles%20in%20diverse%20and%20handcrafted%20environments.%0AAvailable%20on%20iOS%20and%20Google%20Play.%20Visit%20http://www.windgame.example/%20to%20play%20the%20game.%0A",
			"https://pinterest.com/pin/create/button/?url=http://www.windgame.example/&media=http://windgame.example/kolaze/11kolaz1024x768.png&description=Stella%E2%80%99s%20Journey%20is%20a%20fairy%20tale%20style%20adventure%20platformer%20where%20you%20play%20as%20The%20Wind%20that%20helps%20Stella%20get%20past%20a%20wide%20variety%20of%20deadly%20traps,%20enemies,%20and%20physics-based%20puzzles%20in%20diverse%20and%20handcrafted%20environments.%0AAvailable%20on%20iOS%20and%20Google%20Play.%20Visit%20http://www.windgame.example/%20to%20play%20the%20game.%0A",
			"https://pinterest.com/pin/create/button/?url=http://www.windgame.example/&media=http://windgame.example/kolaze/12kolaz1024x768.png&description=Stella%E2%80%99s%20Journey%20is%20a%20fairy%20tale%20style%20adventure%20platformer%20where%20you%20play%20as%20The%20Wind%20that%20helps%20Stella%20get%20past%20a%20wide%20variety%20of%20deadly%20traps,%20enemies,%20and%20physics-based%20puzzles%20in%20diverse%20and%20handcrafted%20environments.%0AAvailable%20on%20iOS%20and%20Google%20Play.%20Visit%20http://www.windgame.example/%20to%20play%20the%20game.%0A"
		};

		return data[levelID];
	}
	
	public void PintrestShare()
	{
		SummaryView summaryView = summary.GetComponent<SummaryView>();
		if(summaryView != null)
		{
			Debug.Log("current level " + summaryView.currentLevel);
			Application.OpenURL(getPINTRESTURL(summaryView.currentLevel));
		}
		else
		{

		}
	}
	
	public void FacebookShare()
	{
		SummaryView summaryView = summary.GetComponent<SummaryView>();
		if(summaryView != null)
		{
			Application.OpenURL(getFBURL(summaryView.currentLevel));
		}
		else
		{
			Application.OpenURL("https://www.facebook.com/sharer/sharer.php?u=https://www.facebook.com/windgamepage");
		}
	}
	
	public void Settings()
	{
		if(OnScreenChangeRequest != null)
		{
			OnScreenChangeRequest(HUDScreen.SETTINGS);
		}
	}
	
	public void MainMenu()
	{
		if(OnMainMenuSelected != null)
		{
			OnMainMenuSelected();
		}
	}
	
	public void Restart()
	{
		if(OnRestartSelected != null)
		{
			OnRestartSelected();
		}
		
		if(OnScreenChangeRequest != null)
		{
			OnScreenChangeRequest(HUDScreen.HUD);
		}
	}
	
	public void PlayAgain()
	{
		if(OnPlayAgainSelected != null)
		{
			OnPlayAgainSelected();
		}
		
		if(OnScreenChangeRequest != null)
		{
			OnScreenChangeRequest(HUDScreen.HUD);
		}
	}
	
	public void NextLevel()
	{
		if(OnNextLevelSelected != null)
		{
			OnNextLevelSelected();
		}
	}
	
	public void BackFromSettings()
	{
		if(OnScreenChangeRequest != null)
		{
			OnScreenChangeRequest(HUDScreen.PAUSE);
		}
	}
	
	public void HideCheckpointSwitchButtons()
	{
		checkpointSwitchButtons.SetActive(false);
	}
	
	
	public void ShowCheckpointSwitchButtons()
	{
		checkpointSwitchButtons.SetActive(true);
	}

	public void Update() {

		if (isHintImageDisplayed && hintImageHideTime < Time.time && hintImageHideTime > 0) {
			isHintImageDisplayed = false;

			Debug.Log("HIDE PARTLY!!!");
			hideHint(false);
		}

	}

	public void ShowHint()
	{
		Debug.Log("current index " + currentHintIndex);
		if (currentHintIndex < 0) {
			return;
		}

		hintImageHideTime = Time.time + hintTime;
		isHintImageDisplayed = true;

		Transform tl = hintTween.transform.GetChild(0);

		tl.localPosition=new Vector3(tl.localPosition.x, 46, tl.localPosition.z);

		
		Transform t = hintTweens [currentHintIndex].GetChild(0);
		
		t.localPosition=new Vector3(t.localPosition.x, -110, t.localPosition.z);
		
		NGUITools.PlayTweens(hintTweens [currentHintIndex].gameObject, false, 10);
	}

	public void hideHintFully() {
		hideHint(true);
	}

	public void hideHint(bool hideFully = false)
	{
		hintImageHideTime = 0;
		isHintImageDisplayed = false;

		if (currentHintIndex < 0) {
			return;
		}

		if (hideFully) {
			Debug.Log("hide full");
			NGUITools.PlayTweens(hintTween, false, 10);

			Transform tl = hintTween.transform.GetChild(0);
			
			tl.localPosition=new Vector3(tl.localPosition.x, 46, tl.localPosition.z);

		} else {
			Debug.Log("hide part");
			Transform tl = hintTween.transform.GetChild(0);
			
			tl.localPosition=new Vector3(tl.localPosition.x, -46, tl.localPosition.z);
		}

		Transform t = hintTweens [currentHintIndex].GetChild(0);
		
		t.localPosition=new Vector3(t.localPosition.x, 110, t.localPosition.z);
	}
	
	public void setCurrentHintIndex(int index)
	{
		currentHintIndex = index;
	}
}
