/*
 * Menu view whose public methods are called by UI buttons and sliders and raise events. Screen
 * requests go to GUIModel, and the model's change event comes back here to play the hide and show
 * tweens. Because of this round trip, a screen swap happens only through the model, which drops
 * requests for the screen already shown.
 */
using System;
using UnityEngine;

public class GUIView : MonoBehaviour 
{
	GUIModel model;

	#region Serialized Fields
	[SerializeField]
	GameObject mainMenu;
	[SerializeField]
	GameObject settings;
	[SerializeField]
	GameObject credits;
	[SerializeField]
	GameObject chapters;
	
	[SerializeField]
	UISlider brightnessSlider;
	[SerializeField]
	UISlider volumeSlider;
	
	[SerializeField]
	GameObject playLevelTween;
	[SerializeField]
	GameObject chaptersTween;
	[SerializeField]
	GameObject dotsTween;
	
	[SerializeField]
	UIButton playLevelButton;

	[SerializeField]
	UIScrollView levelScroll;
	[SerializeField]
	ChapterView cv;
	[SerializeField]
	TweenPosition dotsTweenPosition;
	[SerializeField]
	TweenColor buttonTweenColor;
	#endregion

	public UISlider Brightness
	{
		get { return brightnessSlider; }
	}
	public UISlider Volume
	{
		get { return volumeSlider; }
	}

	public event Action<MenuScreen> OnScreenChangeRequest;

	public event Action<float> OnBrightnessChanged;
	public event Action<float> OnVolumeChanged;

	public event Action OnGameCenterSelected;
	public event Action OnFacebookSelected;
	public event Action OnTwitterSelected;

	public event Action OnPlayCurrentLevel;

	void Awake()
	{
		model = GetComponent<GUIModel>();
	}

	void Start()
	{
		// The sliders start from the values GameManager holds.
		volumeSlider.value = GameManager.Instance.Volume;
		brightnessSlider.value = GameManager.Instance.Brightness;
	}

	void OnEnable()
	{
		model.OnMenuScreenChanged += HandleOnMenuScreenChanged;
	}

	void OnDisable()
	{
		model.OnMenuScreenChanged -= HandleOnMenuScreenChanged;
	}

	void HandleOnMenuScreenChanged (MenuScreen screen)
	{
		// Hides the previous screen before showing the new one; on the first change lastScreen
		// still holds the enum's default value.
		DeactivateScreen(lastScreen);
		ActivateScreen(screen);
	}
	
	void DeactivateScreen(MenuScreen _screen)
	{
		GameObject _screenObject = GetScreenObject(_screen);
		if(_screenObject != null)
		{
			// The outgoing screen plays tween group 9; ActivateScreen plays group 10 on the
			// incoming one.
			NGUITools.PlayTweens(_screenObject, true, 9);
		}
	}
	void ActivateScreen (MenuScreen _screen)
	{
		GameObject _screenObject = GetScreenObject(_screen);
		if(_screenObject != null)
		{
			NGUITools.PlayTweens(_screenObject, true, 10);
		}
		// Remembered so the next change knows which screen to hide.
		lastScreen = _screen;
	}

	GameObject GetScreenObject (MenuScreen _screen)
	{
		switch (_screen)
		{
			case MenuScreen.CHAPTERS:
				return chapters;
			case MenuScreen.MAIN:
				return mainMenu;
			case MenuScreen.SETTINGS:
				return settings;
			case MenuScreen.CREDITS:
				return credits;
		}
		// Any screen outside the four cases above gives null, and no tween is played for it.
		return null;
	}

	public void VolumeChanged(float _value)
	{
		if(OnVolumeChanged != null)
			OnVolumeChanged(_value);
	}

	public void BrightnessChanged(float _value)
	{
		if(OnBrightnessChanged != null)
			OnBrightnessChanged(_value);
	}

	public void ShowChapters()
	{
		NotifyScreenChangeRequest(MenuScreen.CHAPTERS);
	}
	public void BackFromChapters()
	{
		NotifyScreenChangeRequest(MenuScreen.MAIN);
	}
	public void ShowCredits()
	{
		NotifyScreenChangeRequest(MenuScreen.CREDITS);
	}
	public void BackFromCredits()
	{
		NotifyScreenChangeRequest(MenuScreen.MAIN);
	}
	public void ShowSettings()
	{
		NotifyScreenChangeRequest(MenuScreen.SETTINGS);
	}
	public void BackFromSettings()
	{
		NotifyScreenChangeRequest(MenuScreen.MAIN);
	}
	/// <summary>
	/// Only asks GUIModel; the model decides whether the screen actually changes.
	/// </summary>
	void NotifyScreenChangeRequest(MenuScreen _screen)
	{
		if(OnScreenChangeRequest != null)
			OnScreenChangeRequest(_screen);
	}

	public void OpenFacebook()
	{
		if(OnFacebookSelected != null)
			OnFacebookSelected();
	}
	
	public void OpenTwitter()
	{
		if(OnTwitterSelected != null)
			OnTwitterSelected();
	}
	
	public void OpenGameCenter()
	{
		if(OnGameCenterSelected != null)
			OnGameCenterSelected();
	}

	public void goAdvert()
	{
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.selririo.religionsimulator&hl=en");
	}

	public void PlayCurrentLevel()
	{
		// Does nothing unless something listens to OnPlayCurrentLevel.
		if(OnPlayCurrentLevel != null)
		{
			isPlayLevelPressed = true;
			// Turns off the chapter view, the scroll and the button so the selected level cannot
			// change while the tween plays.
			this.cv.enabled = false;
			this.levelScroll.enabled = false;
			this.playLevelButton.enabled = false;

			buttonTweenColor.to = new Color(1, 0.7f, 0.12f, 1);

			// Plays playLevelTween in reverse; the level starts only when PlayCurrentLevelNow is
			// called afterwards.
			NGUITools.PlayTweens(playLevelTween, false, 0);
		}
	}

	public void PlayCurrentLevelNow()
	{
		// Ignores calls that did not follow PlayCurrentLevel.
		if(isPlayLevelPressed == true)
			OnPlayCurrentLevel();
	}

	bool isPlayLevelPressed;
	MenuScreen lastScreen;
}
