// The game's scenes and its prefab, built in code as Unity's editor would have saved them: objects, their
// components and serialized fields. Art is blank placeholders.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Scenes
{
	/// <summary>
	/// PlayerLayer is LayersDefined.PLAYER, 8, so every mask built below as 1 &lt;&lt; PlayerLayer
	/// is 256 and lets only layer-8 colliders through; PickableLayer 11 gives PickupController the
	/// mask 2048.
	/// </summary>
	public const int PlayerLayer = LayersDefined.PLAYER, PickableLayer = 11;
	/// <summary>
	/// This one count sets the Level1 to Level12 scene names, the level data in Boot, the chapter
	/// views and dots in Menu and the share objects in Hud, so they stay in step.
	/// </summary>
	public const int Levels = 12;

	// Registers the scenes (the first one first) and the prefab.
	public static void Register()
	{
		// Program.Start opens Boot and then loads Preloader by these names, so the strings must
		// match; Boot is added first.
		Host.AddScene("Boot", Boot);
		Host.AddScene("Preloader", () => Add<Preloader>(Make("Preloader")));
		Host.AddScene("Menu", Menu);
		Host.AddScene("IntroSlides", IntroSlides);
		for (int i = 0; i < Levels; i++)
			Host.AddScene("Level" + (i + 1), Level);
		Host.Prefab("Prefabs/DeathBox", DeathBox);
	}

	#region Helpers
	/// <summary>
	/// The parent is set before the position so x and y are local to it; Unity keeps the world
	/// position when the parent changes, so the other order would shift the object. z is always 0.
	/// </summary>
	public static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0, int layer = 0)
	{
		GameObject go = new GameObject(name) { layer = layer };
		if (parent != null)
			go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	/// <summary>
	/// Fields come as alternating name and value, as every call in this file passes them; the added
	/// component is returned so calls can nest.
	/// </summary>
	public static T Add<T>(GameObject go, params object[] fields) where T : Component, new()
	{
		return Host.Set(go.AddComponent<T>(), fields);
	}

	public static AudioClip Clip(string name, float seconds = 1)
	{
		// A mono clip at 44100 samples a second, its length truncated to whole samples: 60 seconds
		// give 2,646,000 samples, the default 1 second gives 44100.
		return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false, false);
	}

	public static BoxCollider Box(GameObject go, bool trigger)
	{
		// Trigger boxes mark volumes to enter and solid ones bodies to hit; Commands picks a
		// collider by this flag.
		return Add<BoxCollider>(go, "isTrigger", trigger);
	}

	// A screen that shows with its tween group 10 and hides with group 9.
	static GameObject Tweened(string name, GameObject parent)
	{
		GameObject screen = Make(name, parent);
		// Both tweens sit on one object and PlayTweens plays only those whose tweenGroup matches,
		// so each group runs alone for 0.3 seconds.
		Add<TweenPosition>(screen, "tweenGroup", 10, "duration", 0.3f);
		Add<TweenPosition>(screen, "tweenGroup", 9, "duration", 0.3f);
		return screen;
	}

	static UILabel Label(string name, GameObject parent) { return Add<UILabel>(Make(name, parent)); }
	static UISprite Sprite(string name, GameObject parent) { return Add<UISprite>(Make(name, parent)); }
	static UISlider Slider(string name, GameObject parent) { return Add<UISlider>(Make(name, parent)); }

	static ATriggerVolume Zone(string name, float x, ActivatorAction action, params Activator[] activators)
	{
		GameObject zone = Make(name, null, x);
		Box(zone, true);
		// The trigger box and the 256 mask make the zone react only to colliders on the player
		// layer, such as Stella's model.
		return Add<ActivatorsTriggerVolume>(zone, "activators", activators, "action", action, "activationLayers", (LayerMask)(1 << PlayerLayer));
	}
	#endregion

	// GameManager with the twelve levels (a trial of three), the device check and the light.
	static void Boot()
	{
		GameObject manager = Make("GameManager");
		// Each level gets gold for 60 seconds and no deaths, silver for 180 seconds and 3 deaths,
		// and a colour that shifts with its number: Level1 is (0.1, 0.5, 0.95), Level10 is (1.0,
		// 0.5, 0.5).
		Level[] levels = Enumerable.Range(1, Levels).Select(i => Host.Set(new Level(), "levelName", "Level" + i,
			"goldTarget", new LevelScore { targetSeconds = 60, targetDeaths = 0 },
			"silverTarget", new LevelScore { targetSeconds = 180, targetDeaths = 3 },
			"backgroundColor", new Color(0.1f * i, 0.5f, 1 - 0.05f * i))).ToArray();
		LevelsData data = Add<LevelsData>(manager, "levels", levels);
		// levelToLoad names the Menu scene registered above; the trial flag comes with a limit of
		// three levels.
		Add<GameManager>(manager, "levelsData", data, "levelToLoad", "Menu", "isTrial", true, "maxLevelsForTrial", 3);
		GameObject device = Make("DeviceSizeDetector");
		Add<DeviceSizeDetector>(device);
		Add<Sprawdzacz>(device);
		Add<Light>(Make("Directional light"));
	}

	static void Menu()
	{
		GameObject gui = Make("GUI");
		Add<AudioSource>(Make("Music"), "clip", Clip("MenuTheme", 60), "loop", true);
		Add<TweenAnimation>(Add<MeshRenderer>(Make("Title")).gameObject,
			"curve", new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1)), "startDelay", 1f, "duration", 1f);
		GameObject main = Tweened("MainMenu", gui), settings = Tweened("Settings", gui), credits = Tweened("Credits", gui);
		GameObject chapters = Tweened("Chapters", gui);
		UISprite background = Sprite("Background", chapters);
		UIScrollView scroll = Add<UIScrollView>(Make("LevelScroll", chapters));
		GameObject dotsRow = Make("Dots", chapters, 0, -270);
		List<LevelView> views = new List<LevelView>();
		List<UISprite> dots = new List<UISprite>();
		for (int i = 1; i <= Levels; i++)
		{
			// Chapters sit 600 apart, from Chapter1 at x 0 to Chapter12 at 6600. The scroll
			// command clamps the view's x to the negated child positions, -6600 to 0, and
			// UICenterOnClick on Chapter3 sets it to -1200.
			GameObject view = Make("Chapter" + i, scroll.gameObject, 600 * (i - 1));
			views.Add(Add<LevelView>(view, "deathsLaur", Sprite("DeathsLaur" + i, view), "timeLaur", Sprite("TimeLaur" + i, view),
				"picture", Sprite("Picture" + i, view)));
			Add<UICenterOnClick>(view);
			dots.Add(Sprite("Dot" + i, dotsRow));
		}
		GameObject playButton = Make("PlayButton", chapters);
		ChapterView chapterView = Add<ChapterView>(chapters, "levels", views, "dots", dots, "scrollView", scroll,
			"playButtonCollider", Box(playButton, false), "playButtonSprite", Add<UISprite>(playButton),
			"mainBackground", background, "chapterSwitchSound", Clip("PageSwitch"));
		// The button shares PlayButton's solid box. The UIButton used here passes a tap on only
		// while that collider is enabled, and the same collider goes to ChapterView as
		// playButtonCollider.
		UIButton playLevelButton = Add<UIButton>(playButton);
		GameObject playTween = Make("PlayLevelTween", chapters);
		TweenPosition play = Add<TweenPosition>(playTween, "duration", 0.5f);
		Add<GUIModel>(gui);
		GUIView guiView = Add<GUIView>(gui, "mainMenu", main, "settings", settings, "credits", credits, "chapters", chapters,
			"brightnessSlider", Slider("Brightness", settings), "volumeSlider", Slider("Volume", settings),
			"playLevelTween", playTween, "playLevelButton", playLevelButton, "levelScroll", scroll, "cv", chapterView,
			"buttonTweenColor", Add<TweenColor>(playButton));
		// These delegates are wired only once GUIView exists. The click command finds this button
		// by the method name PlayCurrentLevel and by GUI as the object of its target, and the end
		// of the tween calls PlayCurrentLevelNow.
		play.onFinished = guiView.PlayCurrentLevelNow;
		playLevelButton.onClick = guiView.PlayCurrentLevel;
		Add<GUIController>(gui, "chapterView", chapterView);
	}

	static GameObject Slide(string name, float voiceOver, string[] texts, float[] breaks, params object[] camera)
	{
		return Host.Prefab(null, () =>
		{
			GameObject slide = Make(name);
			Camera cam = Add<Camera>(Make("SlideCamera", slide, 0, 2), "orthographicSize", 4f);
			// A voice clip is made only for a positive length, so Slide2's 0 gives none; the extra
			// camera arguments are appended as further name and value pairs.
			Add<StorySlide>(slide, new object[] { "cam", cam, "voiceOver", voiceOver > 0 ? Clip(name + "Voice", voiceOver) : null,
				"texts", texts, "textBreakTimes", breaks }.Concat(camera).ToArray());
			return slide;
		});
	}

	static void IntroSlides()
	{
		GameObject slides = Make("Slides");
		Add<AudioSource>(slides);
		GameObject textTween = Make("TextTween");
		Add<TweenColor>(textTween);
		GameObject page = Make("Page");
		GameObject skip = Make("Skip");
		Add<SlidesManager>(slides,
			"slides", new[] {
				Slide("Slide1", 3, new[] { "Once upon a time...", "...the wind met Stella." }, new[] { 1.5f, 1.5f },
					"shakeCamera", true, "easingType", EaseType.EaseInOut, "startZoom", 1.2f, "endZoom", 1f),
				Slide("Slide2", 0, new[] { "And so the journey began." }, new float[0], "rotateCamera", true, "startZoom", 1f, "endZoom", 1.5f)
			}.Select(s => s.GetComponent<StorySlide>()).ToArray(),
			"mainCamera", Add<Camera>(Make("Main Camera")), "textLabel", Label("Text", textTween), "textTween", textTween,
			"page", Add<PageCurl>(page), "pageCamera", Add<Camera>(Make("PageCamera")), "pageRenderer", Add<MeshRenderer>(page),
			"pageTurnSound", new[] { Clip("PageTurn") }, "skipbutton", skip.transform, "extraSource", Add<AudioSource>(Make("ExtraVoice")));
	}

	// Stella's level: the player, the HUD, checkpoints, the wind, an enemy, a trap, hints, a countdown and the end.
	public static void Level()
	{
		Add<Light>(Make("Directional light"));
		Add<AudioSource>(Make("Music"), "clip", Clip("LevelTheme", 60), "loop", true);
		Add<ScrollUV>(Add<MeshRenderer>(Make("Clouds")).gameObject, "scrollSpeed", 0.1f);
		Player stella = Stella();

		GameObject windSource = Make("WindSource");
		// The wind source is driven by WindPathController, which disables it on Awake and enables
		// it only while moving it along a drawn path.
		RadialWindSource source = Add<RadialWindSource>(windSource, "player", stella);
		Add<WindPathController>(Make("Wind"), "windSource", source);

		List<CheckpointVolume> checkpoints = new List<CheckpointVolume>();
		for (int i = 1; i <= 2; i++)
		{
			GameObject checkpoint = Make("Checkpoint" + i, null, (i - 1) * 40);
			Box(checkpoint, true);
			checkpoints.Add(Add<CheckpointVolume>(checkpoint, "restorePosition", Make("Restore" + i, checkpoint, 0, 1).transform,
				"activationLayers", (LayerMask)(1 << PlayerLayer)));
		}
		CheckpointSwitcher switcher = Add<CheckpointSwitcher>(Make("Checkpoints"), "checkpoints", checkpoints);

		GameObject enemy = Make("Enemy", null, 20, 2);
		// The enemy has a kinematic body, a solid box and a trigger box widened to 8 units a side;
		// Commands chooses between the two boxes by isTrigger.
		Add<Rigidbody>(enemy, "isKinematic", true);
		Box(enemy, false);
		Host.Set(Box(enemy, true), "size", new Vector3(8, 8, 8));
		Add<WindAffectedEnemy>(enemy, "objectRenderer", Add<MeshRenderer>(enemy), "sound", Clip("Buzz"), "secondaryTexture", new Texture(),
			"blinkCurve", new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.9f, 0), new Keyframe(0.95f, 1)),
			"activationLayers", (LayerMask)(1 << PlayerLayer));
		GameObject slow = Make("SlowControl");
		// Entering the zone at x 15, five units before the enemy, activates both the enemy and the
		// slow control tied to the wind source.
		Zone("EnemyZone", 15, ActivatorAction.ACTIVATE, enemy.GetComponent<WindAffectedEnemy>(),
			Add<SlowControlActivator>(slow, "radialWindSourceComp", source));

		// Along x the course runs: hint at 5, countdown at 10, enemy zone at 15, enemy at 20,
		// spikes at 30, second checkpoint at 40, end at 60.
		GameObject spikes = Make("Spikes", null, 30);
		Box(spikes, true);
		Add<DeathVolume>(spikes, "activationLayers", (LayerMask)(1 << PlayerLayer));

		GameObject levelEnd = Make("LevelEnd", null, 60);
		Box(levelEnd, true);
		Add<LevelEndVolume>(levelEnd, "activationLayers", (LayerMask)(1 << PlayerLayer));

		HUDView hud = Hud(stella, switcher);
		// hintButton is the first child of HintButton, which Hud makes as HintButtonImage; any
		// child made before it would be taken instead.
		Zone("HintZone", 5, ActivatorAction.ACTIVATE, Add<HintActivator>(Make("Hint"), "hintButton", hud.hintTween.transform.GetChild(0).gameObject,
			"hintTween", hud.hintTween, "hudView", hud, "hintIndex", 0));
		Zone("TimerZone", 10, ActivatorAction.ACTIVATE, Add<TimerActivator>(Make("Countdown"), "maxTimeSeconds", 5));

		GameObject popup = Make("QuitPopup");
		Add<UIPanel>(popup, "enabled", false);
		Add<QuitToMenuPopup>(popup, "mainTween", Tweened("QuitTween", popup));
	}

	// Stella with her camera and her hand (the PickupController), and the RestoreManager that puts things back.
	public static Player Stella()
	{
		Add<RestoreManager>(Make("RestoreManager"));
		// Player and model share layer 8, so the layer-filtered volumes see the model's solid box,
		// and they reach Player through GetComponentInParent.
		GameObject player = Make("Player", null, 0, 1, PlayerLayer);
		GameObject model = Make("Model", player, 0, 0, PlayerLayer);
		Add<MeshRenderer>(model);
		Box(model, false);
		// The rigidbody sits on the parent while the box is on the child. z is frozen to keep her
		// at z 0, the plane where the wind path lies.
		Add<Rigidbody>(player, "constraints", RigidbodyConstraints.FreezePositionZ);
		GameObject cameraObject = Make("Main Camera");
		// The MainCamera tag makes this the camera that Camera.main returns, and
		// WindPathController uses it to turn the pointer into a world point; at z -10 it stands
		// back from that plane.
		cameraObject.tag = "MainCamera";
		cameraObject.transform.position = new Vector3(0, 1, -10);
		Add<Camera>(cameraObject);
		FollowCamera camera = Add<FollowCamera>(cameraObject, "target", player.transform, "properties", new CameraProperties());
		Player stella = Add<Player>(player, "gameCamera", camera, "deathSound", Clip("Death"), "collisionSounds", new[] { Clip("Bump") },
			"properties", new ControlsProperties(), "model", model);
		GameObject pickup = Make("Pickup");
		Box(pickup, true);
		Add<PickupController>(pickup, "player", stella, "activationLayers", (LayerMask)(1 << PickableLayer));
		return stella;
	}

	static HUDView Hud(Player player, CheckpointSwitcher switcher)
	{
		GameObject hud = Make("HUD");
		GameObject hudScreen = Tweened("HudScreen", hud), pause = Tweened("PauseScreen", hud), settings = Tweened("SettingsScreen", hud);
		GameObject dead = Tweened("DeadScreen", hud), summary = Tweened("SummaryScreen", hud);
		GameObject[] shares = Enumerable.Range(1, Levels).Select(i => Make("Share" + i, summary)).ToArray();
		SummaryView summaryView = Add<SummaryView>(summary, "deathsLabel", Label("Deaths", summary), "timeLabel", Label("Time", summary),
			"deathsLaurSprite", Sprite("DeathsLaur", summary), "timeLaurSprite", Sprite("TimeLaur", summary),
			"chapterSprite", Sprite("Chapter", summary), "bestTime", Label("BestTime", summary), "bestDeaths", Label("BestDeaths", summary),
			"FBScreens", shares);
		GameObject timer = Make("Timer", hudScreen);
		UILabel timerLabel = Label("TimerLabel", timer);
		timer.SetActive(false);
		GameObject hintButton = Tweened("HintButton", hudScreen), hint = Tweened("Hint1", hudScreen);
		Make("HintButtonImage", hintButton);
		Make("HintImage", hint);
		Add<HUDModel>(hud);
		HUDView view = Add<HUDView>(hud, "checkpointSwitchButtons", Make("CheckpointButtons", hudScreen), "hud", hudScreen, "pause", pause,
			"settings", settings, "deadScreen", dead, "summary", summary, "brightnessSlider", Slider("Brightness", settings),
			"volumeSlider", Slider("Volume", settings), "pauseSprite", Make("PauseSprite", pause).transform,
			"hintTweens", new[] { hint.transform }, "hintTween", hintButton);
		Add<HUDController>(hud, "player", player, "checkpointsSwitcher", switcher, "summary", summaryView,
			"timerLabel", timerLabel, "timerObject", timer);
		return view;
	}

	// The box that bursts where the player dies: six sides and the particles.
	static GameObject DeathBox()
	{
		GameObject box = Make("DeathBox");
		// The particle system is added first so that the GetComponent below finds it for pSystem.
		Add<ParticleSystem>(box);
		for (int i = 1; i <= 6; i++)
		{
			GameObject side = Make("Side" + i, box);
			Box(side, false);
			Add<Rigidbody>(side);
		}
		Add<DeathBoxController>(box, "pSystem", box.GetComponent<ParticleSystem>());
		return box;
	}
}
