/*
 * Drives the whole game through text commands given to Commands.Run, then checks the loaded scene,
 * the HUD and menu screens, saved PlayerPrefs and printed log lines. Output points Console.Out at
 * a StringWriter so a test can match the "[tween]", "[sound]" and "[open]" lines a run prints, and
 * Run sends a batch of commands through that capture in order. Most tests begin with Program.Start
 * or PlayFirstLevel. PlayerPrefs set before Program.Start act as a saved game, because GameTest
 * resets the Host with a fresh prefs file before each test.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// The game flow, run from the start (the example's scenes and commands).
public class GameFlowTests : GameTest
{
	// Returns what the action printed.
	static string Output(Action action)
	{
		// Keeps the current writer so that the finally block can restore it even when the action
		// throws; otherwise later tests would print into a dropped StringWriter.
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try
		{
			action();
		}
		finally
		{
			Console.SetOut(console);
		}
		// Returns everything printed during the action, in order. Some tests match fragments that
		// span two printed lines, so they depend on that order.
		return output.ToString();
	}

	static string Run(params string[] lines)
	{
		// Runs each line as one command, in the given order, and returns one string for the whole
		// batch; for example, Run("wait 1", "click HUD Restart") returns what both commands
		// printed.
		return Output(() => Array.ForEach(lines, Commands.Run));
	}

	/// <summary>
	/// Uses the result of GameObject.Find without a null check, so a missing name ends in a
	/// NullReferenceException rather than a failed assertion.
	/// </summary>
	static T Find<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }
	static HUDScreen Hud { get { return HUDController.Instance.CurrentScreen; } }
	/// <summary>
	/// Only works while a scene with an object named "GUI" carrying a GUIModel is open, which is
	/// the menu scene.
	/// </summary>
	static MenuScreen Menu { get { return Find<GUIModel>("GUI").CurrentMenu; } }
	static Vector3 PlayerAt { get { return GameObject.Find("Player").transform.position; } }

	// Plays frames until the condition holds (ten seconds at most).
	static void Until(Func<bool> condition)
	{
		// Checks the condition before every step, so nothing is stepped if it already holds. After
		// 500 steps it stops without failing, and the caller's next assertion reports the failure.
		for (int i = 0; i < 500 && !condition(); i++)
			Host.Step();
	}

	void Restart()
	{
		// Reuses the same prefs file, so saved values survive while the world is rebuilt, as on a
		// relaunch.
		Host.Reset(prefs);
		Program.Start();
	}

	// From the menu to the first level, skipping the story.
	static void PlayFirstLevel()
	{
		Program.Start();
		// Goes to Chapters, presses Play, then skips every story slide. The waits let the menu
		// tween and the slide scene play out before the next command is given.
		Run("click GUI ShowChapters", "click GUI PlayCurrentLevel", "wait 1", "click Slides SkipAll", "wait 1");
		Assert.Equal("Level1", Application.loadedLevelName);
	}

	[Fact]
	public void BootReadsTheSettingsUnlocksTheFirstLevelAndShowsTheMainMenu()
	{
		PlayerPrefs.SetFloat("Volume", 0.2f);
		PlayerPrefs.SetFloat("Brightness", 0.7f);
		// Program.Start runs inside Output so that the boot's tween line can be matched.
		Assert.Contains("[tween] MainMenu group 10", Output(Program.Start));
		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.Equal(0.2f, GameManager.Instance.Volume);
		Assert.Equal(0.7f, GameManager.Instance.Brightness);
		// With nothing saved, level index 0 is unlocked and index 1 is not.
		Assert.True(GameManager.Instance.LevelsData.GetLevel(0).Unlocked);
		Assert.False(GameManager.Instance.LevelsData.GetLevel(1).Unlocked);
		Assert.Equal(2, PlayerPrefs.GetInt("GOOGLE_PLAY_ENABLED"));
		Assert.Equal(MenuScreen.MAIN, Menu);
	}

	[Fact]
	public void MenuScreensPlayTheirTweens()
	{
		Program.Start();
		// Showing the chapters prints the main menu's group 9 tween and then the chapters' group
		// 10 tween; going back from settings, below, prints them the other way round.
		Assert.Contains("[tween] MainMenu group 9\n[tween] Chapters group 10", Run("click GUI ShowChapters"));
		Assert.Equal(MenuScreen.CHAPTERS, Menu);
		Run("click GUI BackFromChapters", "click GUI ShowCredits");
		Assert.Equal(MenuScreen.CREDITS, Menu);
		Run("click GUI BackFromCredits", "click GUI ShowSettings");
		Assert.Equal(MenuScreen.SETTINGS, Menu);
		Assert.Contains("[tween] Settings group 9\n[tween] MainMenu group 10", Run("click GUI BackFromSettings"));
	}

	[Fact]
	public void SettingsSlidersSetVolumeAndBrightnessForTheNextRunToo()
	{
		Program.Start();
		Run("click GUI ShowSettings", "slide Volume 0.3", "slide Brightness 0.8", "wait 0.1");
		// The Volume slider sets the Music source's volume in the running scene.
		Assert.Equal(0.3f, Find<AudioSource>("Music").volume);
		// Restart keeps the prefs file, so the values checked next come from what the sliders
		// saved.
		Restart();
		Assert.Equal(0.3f, GameManager.Instance.Volume);
		Assert.Equal(0.8f, GameManager.Instance.Brightness);

		Run("click GUI ShowChapters", "click GUI PlayCurrentLevel", "wait 1", "click Slides SkipAll", "wait 1");
		Run("click HUD Pause", "click HUD Settings", "slide Volume 0.6", "slide Brightness 0.2", "wait 0.1");
		Assert.Equal(0.6f, Find<AudioSource>("Music").volume);
		// A brightness of 0.2 chosen in the HUD is expected to give the directional light an
		// intensity of 0.7, compared to three decimals.
		Assert.Equal(0.7f, Find<Light>("Directional light").intensity, 3);
		// The HUD slider also saves its value to PlayerPrefs, with no restart needed.
		Assert.Equal(0.6f, PlayerPrefs.GetFloat("Volume"));
	}

	[Fact]
	public void ChaptersShowLaurelsAndScrollingPicksTheLevel()
	{
		// Saved level data: level index 1 is unlocked, and values under the _D and _T keys for
		// levels 0 and 1 decide the laurel sprites checked below.
		PlayerPrefs.SetInt("L_1_UNLOCKED", 1);
		PlayerPrefs.SetInt("L_0_D", 0);
		PlayerPrefs.SetFloat("L_0_T", 200);
		PlayerPrefs.SetInt("L_1_D", 2);
		Program.Start();
		// Chapter numbers count from 1, so DeathsLaur1 shows level 0, whose _D of 0 gives "Laur"
		// while its _T of 200 gives the transparent time laurel; level 1, with a _D of 2, gets the
		// half-transparent one.
		Assert.Equal("Laur", Find<UISprite>("DeathsLaur1").spriteName);
		Assert.Equal("LaurTransparent", Find<UISprite>("TimeLaur1").spriteName);
		Assert.Equal("LaurHalfTransparent", Find<UISprite>("DeathsLaur2").spriteName);
		// Picture3 belongs to level index 2, which is locked here, so it is drawn at half alpha.
		Assert.Equal(0.5f, Find<UISprite>("Picture3").alpha);
		// With levels 0 and 1 unlocked, the menu opens on index 1.
		Assert.Equal(1, GUIController.Instance.CurrentLevel);
		Assert.Null(GameObject.Find("Chapter4"));

		// Scrolling by -1200 lands on index 2 and plays the page-switch sound.
		string output = Run("click GUI ShowChapters", "wait 2", "scroll LevelScroll -1200", "wait 1");
		Assert.Contains("[sound] PageSwitch", output);
		Assert.Equal(2, GUIController.Instance.CurrentLevel);
		// Index 2 is locked: the play button loses its collider and is drawn at half alpha, dot 3
		// is fully opaque and dot 2 is dimmed.
		Assert.False(Find<Collider>("PlayButton").enabled);
		Assert.Equal(0.5f, Find<UISprite>("PlayButton").alpha);
		Assert.Equal(1, Find<UISprite>("Dot3").color.a);
		Assert.Equal(0.5f, Find<UISprite>("Dot2").color.a);
		Assert.Equal(GameManager.Instance.LevelsData.GetLevel(2).BackgroundColor.r, Find<UISprite>("Background").color.r, 3);
		// Clicking the disabled button only logs that it takes no tap, and the Menu scene is still
		// loaded after the tween time.
		Assert.Contains("[button] PlayButton takes no tap", Run("click GUI PlayCurrentLevel", "wait 1.5"));
		Assert.Equal("Menu", Application.loadedLevelName);
		// Scrolling back to 0 re-enables the play button's collider.
		Run("scroll LevelScroll 0");
		Assert.True(Find<Collider>("PlayButton").enabled);
	}

	[Fact]
	public void PlayRunsTheTweenThenTheLevelAndTheClockStarts()
	{
		PlayerPrefs.SetInt("L_1_UNLOCKED", 1);
		Program.Start();
		// Play waits for the tween: 0.2 s in, the menu is still loaded; by 1.7 s, Level2 (index 1)
		// is loaded and the HUD tween has been printed.
		Run("click GUI ShowChapters", "click GUI PlayCurrentLevel", "wait 0.2");
		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.Contains("[tween] HudScreen group 10", Run("wait 1.5"));
		Assert.Equal("Level2", Application.loadedLevelName);
		Assert.Equal(HUDScreen.HUD, Hud);
		// targetSeconds counts game time: one more second of waiting adds 1, within three
		// decimals.
		float seconds = GameManager.Instance.ScoreManager.GetScore().targetSeconds;
		Run("wait 1");
		Assert.Equal(seconds + 1, GameManager.Instance.ScoreManager.GetScore().targetSeconds, 3);
	}

	[Fact]
	public void StorySlidesShowTextsVoiceAndCameraThenTheLevel()
	{
		Program.Start();
		// Level index 0 goes through the IntroSlides scene first, and Until steps until that scene
		// is loaded.
		Run("click GUI ShowChapters", "click GUI PlayCurrentLevel");
		Until(() => Application.loadedLevelName == "IntroSlides");
		Transform camera = GameObject.Find("Main Camera").transform;
		UILabel text = Find<UILabel>("Text");
		AudioSource voice = Find<AudioSource>("Slides");
		// A Skip at 0.6 s lands on the first slide's text and voice clip.
		Run("wait 0.6", "click Slides Skip");
		Assert.Equal("Once upon a time...", text.text);
		Assert.Equal("Slide1Voice", voice.clip.name);
		// Saves the camera position so the test can show that the camera moves during the next 1.5
		// s.
		Vector3 shaken = camera.position;
		Run("wait 1.5");
		Assert.Equal("...the wind met Stella.", text.text);
		Assert.True(voice.isPlaying);
		Assert.NotEqual(shaken, camera.position);

		// Skipping stops the voice at once and prints the page-turn sound.
		string pageTurn = Run("click Slides Skip", "wait 0.1");
		Assert.False(voice.isPlaying);
		Assert.Contains("[sound] PageTurn", pageTurn);
		Assert.Equal("And so the journey began.", text.text);
		Assert.True(Find<PageCurl>("Page").curl > 0);
		// During the next second the camera zooms in (a smaller orthographicSize) and turns about
		// z.
		float zoom = Find<Camera>("Main Camera").orthographicSize;
		Quaternion turned = camera.rotation;
		Run("wait 1");
		Assert.True(Find<Camera>("Main Camera").orthographicSize < zoom);
		Assert.NotEqual(turned.z, camera.rotation.z);
		// Four more seconds end the slides and load Level1.
		Run("wait 4");
		Assert.Equal("Level1", Application.loadedLevelName);
	}

	[Fact]
	public void PauseStopsTimeUntilResumed()
	{
		PlayFirstLevel();
		Run("click HUD Pause");
		Assert.Equal(0, Time.timeScale);
		Assert.Equal(HUDScreen.PAUSE, Hud);
		// With timeScale at 0, a second spent waiting in the settings screen leaves targetSeconds
		// unchanged.
		float seconds = GameManager.Instance.ScoreManager.GetScore().targetSeconds;
		Run("click HUD Settings", "wait 1");
		Assert.Equal(HUDScreen.SETTINGS, Hud);
		Assert.Equal(seconds, GameManager.Instance.ScoreManager.GetScore().targetSeconds);
		Run("click HUD BackFromSettings");
		Assert.Equal(HUDScreen.PAUSE, Hud);
		Run("click HUD Resume");
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(HUDScreen.HUD, Hud);
	}

	[Fact]
	public void RestartPutsEveryRegisteredObjectBack()
	{
		PlayFirstLevel();
		// Moves the player away from the start and enters the enemy and timer zones, so that
		// Restart has something to undo.
		GameObject.Find("Player").transform.position = new Vector3(7, 3, 0);
		Run("touch EnemyZone Player", "touch TimerZone Player");
		Assert.True(Find<WindAffectedEnemy>("Enemy").enabled);
		Run("click HUD Pause", "click HUD Restart");
		// Restart puts the player back at (0,1,0), disables the enemy, removes the Timer, sets
		// timeScale back to 1 and shows the HUD.
		Assert.Equal(new Vector3(0, 1, 0), PlayerAt);
		Assert.False(Find<WindAffectedEnemy>("Enemy").enabled);
		Assert.Null(GameObject.Find("Timer"));
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(HUDScreen.HUD, Hud);
		// Pausing again after Restart still sets timeScale to 0.
		Run("click HUD Pause");
		Assert.Equal(0, Time.timeScale);
		Assert.Equal(HUDScreen.PAUSE, Hud);
	}

	[Fact]
	public void QuitToMenuAsksFirst()
	{
		PlayFirstLevel();
		// MainMenu opens a confirmation popup. Cancel closes it and stays in Level1; Accept loads
		// the menu on its main screen.
		Run("click HUD MainMenu");
		Assert.True(Find<UIPanel>("QuitPopup").enabled);
		Run("click QuitPopup Cancel", "wait 1");
		Assert.False(Find<UIPanel>("QuitPopup").enabled);
		Assert.Equal("Level1", Application.loadedLevelName);
		Run("click HUD MainMenu", "click QuitPopup Accept", "wait 1");
		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.Equal(MenuScreen.MAIN, Menu);
	}

	[Fact]
	public void DeathBurstsTheBoxCountsAndRestartGoesToTheCheckpoint()
	{
		PlayFirstLevel();
		// Touching Checkpoint2 first makes it the respawn point; the spikes then kill the player.
		Run("touch Checkpoint2 Player", "touch Spikes Player");
		Assert.Equal(HUDScreen.DEAD_SCREEN, Hud);
		Assert.Equal(1, GameManager.Instance.ScoreManager.GetScore().targetDeaths);
		// The death spawns a DeathBox clone whose particles are playing, and hides the player's
		// Model renderer.
		Assert.True(Find<ParticleSystem>("DeathBox(Clone)").isPlaying);
		Assert.False(Find<MeshRenderer>("Model").enabled);
		Run("click HUD Restart");
		// Restart respawns the player at Checkpoint2, (40,1,0).
		Assert.Equal(new Vector3(40, 1, 0), PlayerAt);
		Assert.True(Find<MeshRenderer>("Model").enabled);
		// An Enemy hit at speed 2 counts a second death.
		Run("hit Enemy Player 2");
		Assert.Equal(2, GameManager.Instance.ScoreManager.GetScore().targetDeaths);
		// 3.1 s later the DeathBox clone is gone.
		Run("wait 3.1");
		Assert.Null(GameObject.Find("DeathBox(Clone)"));
	}

	[Fact]
	public void WithoutGameManagerThePlayerRestoresItself()
	{
		// Opens Level1 directly, without Program.Start.
		Scenes.Register();
		Host.Open("Level1");
		Run("touch Checkpoint2 Player", "touch Spikes Player");
		Assert.False(Find<MeshRenderer>("Model").enabled);
		// With no Restart click, the player's model comes back by itself within 3.1 s, at the
		// checkpoint that was touched.
		Run("wait 3.1");
		Assert.True(Find<MeshRenderer>("Model").enabled);
		Assert.Equal(new Vector3(40, 1, 0), PlayerAt);
	}

	[Fact]
	public void CheckpointButtonsMoveThePlayer()
	{
		PlayFirstLevel();
		Assert.NotNull(GameObject.Find("CheckpointButtons"));
		// NextCheckpoint moves the player to (40,1,0), and the camera follows to x 40.
		Run("click HUD NextCheckpoint");
		Assert.Equal(new Vector3(40, 1, 0), PlayerAt);
		Assert.Equal(40, GameObject.Find("Main Camera").transform.position.x);
		Run("click HUD PreviousCheckpoint");
		Assert.Equal(new Vector3(0, 1, 0), PlayerAt);

		// Builds a Level1-like scene and removes its second checkpoint; with only one checkpoint
		// left, the checkpoint buttons are absent.
		Host.AddScene("OneCheckpoint", () => { Scenes.Level(); UnityEngine.Object.FindObjectOfType<CheckpointSwitcher>().Checkpoints.RemoveAt(1); });
		Host.Open("OneCheckpoint");
		Assert.Null(GameObject.Find("CheckpointButtons"));
	}

	[Fact]
	public void LevelEndScoresKeepsTheBestAndUnlocksTheNext()
	{
		PlayFirstLevel();
		// One death, a Restart, then the end zone: the summary should show 1 death.
		Run("hit Enemy Player 2", "click HUD Restart", "touch LevelEnd Player");
		Assert.Equal(HUDScreen.SUMMARY, Hud);
		Assert.Equal("REPORTING SCORE", GameManager.logmessage);
		float seconds = GameManager.Instance.ScoreManager.GetScore().targetSeconds;
		Run("wait 1");
		// The clock stops on the summary: a second later targetSeconds is unchanged.
		Assert.Equal(seconds, GameManager.Instance.ScoreManager.GetScore().targetSeconds);
		Assert.Equal("1", Find<UILabel>("Deaths").text);
		// One death earns the half-transparent deaths laurel, and level index 1 is now unlocked.
		Assert.Equal("LaurHalfTransparent", Find<UISprite>("DeathsLaur").spriteName);
		Assert.True(GameManager.Instance.LevelsData.GetLevel(1).Unlocked);

		Run("click HUD PlayAgain", "wait 1");
		Assert.Equal(HUDScreen.HUD, Hud);
		// A second run with four deaths keeps the best result, 1.
		for (int i = 0; i < 4; i++)
			Run("hit Enemy Player 2", "click HUD Restart");
		Run("touch LevelEnd Player");
		Assert.Equal("Best: 1", Find<UILabel>("BestDeaths").text);
		// NextLevel returns to the chapters menu on index 1, the level just unlocked.
		Run("click HUD NextLevel", "wait 1");
		Assert.Equal(MenuScreen.CHAPTERS, Menu);
		Assert.Equal(1, GUIController.Instance.CurrentLevel);

		Restart();
		// After a relaunch, the first chapter's laurel comes from the saved result.
		Assert.Equal("LaurHalfTransparent", Find<UISprite>("DeathsLaur1").spriteName);
	}

	[Fact]
	public void TrialShowsItsLevelsAndTheCreditsAfterTheLast()
	{
		// Unlocks levels 1 and 2, so all three chapters can be played.
		PlayerPrefs.SetInt("L_1_UNLOCKED", 1);
		PlayerPrefs.SetInt("L_2_UNLOCKED", 1);
		Program.Start();
		Assert.NotNull(GameObject.Find("Chapter3"));
		Assert.Null(GameObject.Find("Chapter4"));
		Assert.Null(GameObject.Find("Dot4"));
		// -1800 scrolls past the end but stops at index 2, the last level.
		Run("click GUI ShowChapters", "scroll LevelScroll -1800");
		Assert.Equal(2, GUIController.Instance.CurrentLevel);
		Run("click GUI PlayCurrentLevel", "wait 1.5");
		Assert.Equal("Level3", Application.loadedLevelName);
		// Finishing the last level and pressing NextLevel shows the credits instead of the
		// chapters.
		Run("touch LevelEnd Player", "click HUD NextLevel", "wait 1");
		Assert.Equal(MenuScreen.CREDITS, Menu);
	}

	[Fact]
	public void HintButtonComesAfterItsWaitAndHalfHides()
	{
		PlayFirstLevel();
		Transform buttonImage = GameObject.Find("HintButtonImage").transform;
		Transform image = GameObject.Find("HintImage").transform;
		// 85 s after entering the hint zone, the button image is still at y 0; by 91 s it has
		// moved to -46.
		Run("touch HintZone Player", "wait 85");
		Assert.Equal(0, buttonImage.localPosition.y);
		Run("wait 6");
		Assert.Equal(-46, buttonImage.localPosition.y);
		// ShowHint brings the hint image to y -110 and the button image to 46.
		Run("click HUD ShowHint");
		Assert.Equal(-110, image.localPosition.y);
		Assert.Equal(46, buttonImage.localPosition.y);
		// After 6.1 s the hint hides again: the image goes back to 110 and the button to -46.
		Run("wait 6.1");
		Assert.Equal(110, image.localPosition.y);
		Assert.Equal(-46, buttonImage.localPosition.y);
		// hideHintFully, given right after showing, puts the button at 46 and the image at 110.
		Run("click HUD ShowHint", "click HUD hideHintFully");
		Assert.Equal(110, image.localPosition.y);
		Assert.Equal(46, buttonImage.localPosition.y);
	}

	[Fact]
	public void CountdownCountsOnTheHudAndStopsWithRestart()
	{
		PlayFirstLevel();
		// 2.1 s after entering the timer zone the label reads "02", and 3 s later the Timer object
		// is gone.
		Run("touch TimerZone Player", "wait 2.1");
		Assert.Equal("02", Find<UILabel>("TimerLabel").text);
		Run("wait 3");
		Assert.Null(GameObject.Find("Timer"));
		// Entering the zone again after a Restart creates a new Timer, and the next Restart
		// removes it.
		Run("click HUD Restart", "touch TimerZone Player");
		Assert.NotNull(GameObject.Find("Timer"));
		Run("click HUD Restart");
		Assert.Null(GameObject.Find("Timer"));
	}

	[Fact]
	public void LinksOpenTheirAddresses()
	{
		Program.Start();
		// Each link button prints an "[open]" line with its address.
		string menu = Run("click GUI OpenFacebook", "click GUI OpenTwitter", "click GUI goAdvert");
		Assert.Contains("[open] https://www.facebook.com/examplegamepage", menu);
		Assert.Contains("[open] https://twitter.com/example_game", menu);
		Assert.Contains("[open] https://play.google.com/store/apps/details?id=com.selririo.religionsimulator", menu);
		// Plays through to the level summary, where the share buttons print their own "[open]"
		// lines.
		Run("click GUI ShowChapters", "click GUI PlayCurrentLevel", "wait 1", "click Slides SkipAll", "wait 1", "touch LevelEnd Player");
		string summary = Run("click HUD FacebookShare", "click HUD PintrestShare");
		Assert.Contains("[open] http://hrefshare.com/39ead", summary);
		Assert.Contains("kolaze/1kolaz1024x768.png", summary);
	}

	[Fact]
	public void LeaderboardAndAchievementsAskTheRefusingSignInFirst()
	{
		Program.Start();
		// The leaderboard button and a direct ShowAchievements call each try to sign in first;
		// sign-in fails both times, and no "[social]" call follows.
		string output = Run("click GUI OpenGameCenter") + Output(GameCenterWrapper.ShowAchievements);
		// Split gives one more piece than the number of matches, so two failures give three
		// pieces.
		Assert.Equal(2, output.Split("GPGS: Authentication failed").Length - 1);
		Assert.DoesNotContain("[social]", output);
	}

	[Fact]
	public void DeviceSizeTexturesAndLooks()
	{
		// An 800x480 screen at 160 dpi does not count as large, and textures drop one mip level
		// (masterTextureLimit 1).
		Screen.width = 800;
		Screen.height = 480;
		Screen.dpi = 160;
		// With "installed" saved as 1, the boot output is expected to contain "SYF!".
		PlayerPrefs.SetInt("installed", 1);
		Assert.Contains("SYF!", Output(Program.Start));
		Assert.False(DeviceSizeDetector.IsDeviceLarge);
		Assert.Equal(1, QualitySettings.masterTextureLimit);
		Run("wait 1");
		// A second after boot, the title material's _Cutoff lies between 0.05 and 0.95.
		Assert.InRange(Find<MeshRenderer>("Title").material.GetFloat("_Cutoff"), 0.05f, 0.95f);

		// After this Reset, the device counts as large and no texture limit is set.
		Host.Reset(prefs);
		Program.Start();
		Assert.True(DeviceSizeDetector.IsDeviceLarge);
		Assert.Equal(0, QualitySettings.masterTextureLimit);
		Run("click GUI ShowChapters", "click GUI PlayCurrentLevel", "wait 1", "click Slides SkipAll", "wait 1");
		// The clouds' texture offset grows by 0.1 in x for one second of game time.
		Vector2 offset = Find<MeshRenderer>("Clouds").material.mainTextureOffset;
		Run("wait 1");
		Assert.Equal(offset.x + 0.1f, Find<MeshRenderer>("Clouds").material.mainTextureOffset.x, 3);
	}
}
