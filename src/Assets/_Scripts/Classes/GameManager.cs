/*
 * Keeps game-wide state alive across scenes as one persistent object. It loads volume and
 * brightness from PlayerPrefs and applies them to every AudioSource and to the scene's directional
 * light. It keeps these settings in step with the UI sliders while paused or in the menu. On each
 * scene load it subscribes either to the menu buttons or, for playable levels, to the HUD buttons,
 * and starts a fresh ScoreManager. Each handler that leaves a level unsubscribes first, then loads
 * the preloader, intro or epilogue scene. LevelEnded reports the score through GameCenterWrapper
 * and records the player's best.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it is null until a GameManager has woken. DontDestroyOnLoad keeps that
    /// object through scene loads.
    /// </summary>
    static GameManager instance;

    [SerializeField]
    LevelsData levelsData;

    /// <summary>
    /// A previousVolume of -1 marks that no volume has been applied yet; AdjustVolume uses it to
    /// choose its scaling rule.
    /// </summary>
    float volume = 0.5f, brightness = 0.5f, previousVolume = -1;    

    bool paused;

    #region Score Managing
    ScoreManager scoreManager;
    /// <summary>
    /// Index of the level being played. LoadCurrentLevel sets it, and it drives score reports,
    /// best-score storage and the choice of the epilogue.
    /// </summary>
    [SerializeField]
    int levelPlayed = -1;

    #region Level Managing
    /// <summary>
    /// Scene name set before the preloader or intro is loaded; other code reads it through
    /// LevelToLoad.
    /// </summary>
    [SerializeField]
    string levelToLoad;
    [SerializeField]
    string preloader = "Preloader";
    [SerializeField]
    string menu = "Menu";
    string introLevel = "IntroSlides";
    string epilogue = "EpilogueSlides";
    public AudioClip menuButtonClip;    
    #endregion

    #region Trial Handling
    [SerializeField]
    bool isTrial;
    [SerializeField]
    int maxLevelsForTrial = 3;
    bool showMainMenu;

    public bool ShowMainMenu
    {
        get { return showMainMenu; }
        set { showMainMenu = value; }
    }

    public bool IsTrial
    {
        get { return isTrial; }
    }

    public int MaxLevelsForTrial
    {
        get { return maxLevelsForTrial; }
    }
    #endregion
    public string LevelToLoad
    {
        get { return levelToLoad; }
    }

    public bool JustBegan { get; set; }
    #endregion

    #region setters/getters
    public static GameManager Instance
    {
        get
        {
            return instance;
        }
    }

    public ScoreManager ScoreManager
    {
        get { return scoreManager; }
    }

    public int LastLevel
    {
        get { return levelPlayed; }
    }

    public LevelsData LevelsData
    {
        get { return levelsData; }
    }

    public float Volume
    {
        get { return volume; }
        set
        {
            volume = value;
            // Zero is stored as 0.01 because this value becomes previousVolume, which AdjustVolume
            // divides by. PlayerPrefs still receives the raw value.
            if (volume == 0)
                volume = 0.01f;

            AdjustVolume();
            PlayerPrefs.SetFloat("Volume", value);
            PlayerPrefs.Save();
        }
    }

    public float Brightness
    {
        get { return brightness; }
        set
        {
            brightness = value;

            AdjustBrightness();
            PlayerPrefs.SetFloat("Brightness", value);
            PlayerPrefs.Save();
        }
    }
    #endregion

    public void LevelEnded()
    {
        LevelScore score = scoreManager.GetScore();
        scoreManager.Stop();

        Debug.Log("StellaLevel" + (levelPlayed + 1));
        // The reported score is targetSeconds × 100 + 360000 × targetDeaths; for example, 12.5 s
        // and 2 deaths give 1250 + 720000 = 721250. Leaderboard and achievement ids use the
        // 1-based level number.
        GameCenterWrapper.ReportScore((long)(score.targetSeconds * 100) + (60000 * 6) * score.targetDeaths, (levelPlayed + 1));
        GameCenterWrapper.ReportAchievement((levelPlayed + 1), 100f);


        levelsData.SetPlayerBest(levelPlayed, score);

        HUDController.Instance.ShowSummary(levelPlayed, score);
        HUDController.Instance.CurrentScreen = HUDScreen.SUMMARY;
    }

    public void LoadLevel(int _id)
    {
        ReleaseMenuEvents();
    }

    #region Initialization
    void Awake()
    {
        JustBegan = true;
        instance = this;
        DontDestroyOnLoad(gameObject);

        #region Load Settings
        //default values for settings if they have not been saved yet
        volume = PlayerPrefs.GetFloat("Volume", 0.5f);

        brightness = PlayerPrefs.GetFloat("Brightness", 0.5f);
        #endregion        

        levelsData.Initialize();

        GameCenterWrapper.Authenticate();
    }

    /// <summary>
    /// Runs on every scene load. The menu scene reconnects the menu events. Any scene other than
    /// the preloader, intro or epilogue counts as a playable level and gets a new ScoreManager plus
    /// the HUD events.
    /// </summary>
    void OnLevelWasLoaded(int _level)
    {
        paused = false;

        if (Application.loadedLevelName == menu)
        {
            ConnectToMenuEvents();
        }
        else if (Application.loadedLevelName != preloader
            && Application.loadedLevelName != introLevel
            && Application.loadedLevelName != epilogue) //any level
        {
            scoreManager = new ScoreManager();
            scoreManager.Begin();
            ConnectToHUDEvents();
        }
       
        // The loaded scene has new objects, so the audio list must be rebuilt. Update also
        // re-applies volume and brightness on the next frame.
        cachedAudios = null;
        firstAdjustment = true;
    }

    void Start()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Application.targetFrameRate = 60;

        //set volume and brightness
        AdjustVolume();
        AdjustBrightness();

        //subscribed to menu at beginning
        ConnectToMenuEvents();        
    }	
    #endregion

    #region events handling
    /// <summary>
    /// Setting Time.timeScale to 0 stops score time in Update and makes Update sync the HUD sliders
    /// every frame.
    /// </summary>
    void PauseHandler()
    {
        //do not pause second time
        if (paused)
            return;

        cachedAudios = null;
        // dynamicAdjusting stays set until resume, restart or leaving the level.
        dynamicAdjusting = true;

        paused = true;
        Time.timeScale = 0;
        HUDController.Instance.CurrentScreen = HUDScreen.PAUSE;
    }

    void ResumeHandler()
    {
        //do not resume if not paused
        if (!paused)
            return;

        dynamicAdjusting = false;
        cachedAudios = null;
        paused = false;
        Time.timeScale = 1;
        HUDController.Instance.CurrentScreen = HUDScreen.HUD;
    }

    void RestartHandler()
    {
        // Restarts in place without loading a scene: RestoreManager returns registered objects,
        // such as MovementActivator, to their starting state.
        paused = false;
        Time.timeScale = 1;
        dynamicAdjusting = false;
        cachedAudios = null;
        RestoreManager.Instance.RestoreObjects();
    }

    void ReturnToMenuHandler()
    {
        // The popup answers through the callback, and nothing changes unless the player confirms.
        QuitToMenuPopup.ShowQuitQuestion(delegate(bool _result)
        {
            if (_result)
            {
                dynamicAdjusting = false;
                cachedAudios = null;

                levelToLoad = menu;
                showMainMenu = true;
                ReleaseHUDEvents();
                //show preloader
                Application.LoadLevel(preloader);
            }
        });
    }

    void PlayNextLevelHandler()
    {
        Time.timeScale = 1;
        //set menu as level to load in preloader
        levelToLoad = menu;        
        ReleaseHUDEvents();
        // When levelPlayed equals MaxLevels - 1 this is the last level, so the epilogue scene
        // loads instead of the preloader.
        if (levelPlayed == levelsData.MaxLevels - 1)
        {
            Application.LoadLevel(epilogue);
        }
        else
        {
            Application.LoadLevel(preloader);
        }
    }

    void PlayAgainHandler()
    {
        Time.timeScale = 1;

        // Requires an object named Player with a Player component in the current scene.
        GameObject.Find("Player").GetComponent<Player>().RestoreToBegining();
        scoreManager.Restart();
        ReleaseHUDEvents();
        Application.LoadLevel(preloader);
    }

    void PlayCurrentLevel()
    {
        LoadCurrentLevel();
    }

    void LoadCurrentLevel()
    {
        // Reads the selected level from GUIController. Level 0 goes through the intro slides
        // first; every other level loads the preloader directly.
        levelToLoad = levelsData.GetLevelName(GUIController.Instance.CurrentLevel);
        levelPlayed = GUIController.Instance.CurrentLevel;
        ReleaseMenuEvents();
        //show preloader
        if (levelPlayed == 0)
        {
            //intro should be played
            Application.LoadLevel(introLevel);
        }
        else
        {
            Application.LoadLevel(preloader);
        }
    }

    void VolumeChangeHandler(float _volume)
    {
        Volume = _volume;
    }

    void BrightnessChangeHandler(float _brightness)
    {
        Brightness = _brightness;
    }

    void FacebookHandler()
    {
        Application.OpenURL("https://www.facebook.com/examplegamepage");
    }

    void FacebookShareHandler()
    {
    }

    void Share()
    {
    }

    void TwitterHandler()
    {
        Application.OpenURL("https://twitter.com/example_game");
    }

    void GameCenterHandler()
    {
        //try to show leaderboard
        GameCenterWrapper.ShowLeaderboard();
    }

    public static string logmessage;
    #region update
    bool firstAdjustment;
    void Update()
    {
        // Score time advances only while the game is not paused.
        if (scoreManager != null && Time.timeScale > 0)
            scoreManager.AddTime(Time.deltaTime);

        //ugly hack to fix shit volume on very first load
        if (firstAdjustment)
        {
            // OnLevelWasLoaded sets firstAdjustment, so this runs once per loaded scene, on its
            // first frame.
            firstAdjustment = false;
            AdjustVolume();
            AdjustBrightness();
        }

        //used in post-process for brightness adjusting in realtime        
        if (Time.timeScale == 0 || dynamicAdjusting)
        {
            // Menu scenes read GUIController's sliders, and levels read HUDController's. Going
            // through the properties also saves both settings to PlayerPrefs on every such frame.
            if (GUIController.Instance != null)
            {
                Brightness = GUIController.Instance.View.Brightness.value;
                Volume = GUIController.Instance.View.Volume.value;
            }
            else if (HUDController.Instance != null)
            {
                Brightness = HUDController.Instance.View.Brightness.value;
                Volume = HUDController.Instance.View.Volume.value;
            }
        }        
    }

    void AdjustBrightness()
    {
        // If the scene has no object named Directional light yet, this retries every second until
        // one appears. Intensity is 0.5 plus brightness, so the default 0.5 gives 1.0.
        GameObject bulb = GameObject.Find("Directional light");
        if (bulb == null)
        {
            Invoke("AdjustBrightness", 1f);
            return;
        }
        bulb.GetComponent<Light>().intensity = 0.5f + brightness;
    }

    /// <summary>
    /// AudioSources found by the last scan. This is set to null whenever the scene or pause state
    /// changes, so the next AdjustVolume scans again.
    /// </summary>
    AudioSource[] cachedAudios;
    [SerializeField]
    AudioClip[] relativelyAdjustedClips;
    float dynamicVolumeTimer;
    bool dynamicAdjusting;

    void AdjustVolume()
    {
        if (cachedAudios == null)
            cachedAudios = GameObject.FindObjectsOfType<AudioSource>();

        if (cachedAudios != null)
        {
            for (int i = 0; i < cachedAudios.Length; i++)
            {
                if (cachedAudios[i] == null)
                    continue;

                // Sources with bypassEffects keep their own level relative to the master volume;
                // all other sources are set to the master volume directly.
                if (cachedAudios[i].bypassEffects)
                {
                    // On the first pass, the source's own volume is simply scaled; for example,
                    // 0.6 × 0.5 = 0.3.
                    if (previousVolume == -1)
                    {
                        cachedAudios[i].volume = volume * cachedAudios[i].volume;
                        cachedAudios[i].rolloffMode = AudioRolloffMode.Linear;
                    }
                    else
                    {
                        // Undoes the previous master volume and applies the new one. With
                        // previousVolume 0.5, a source at 0.25 and a new volume of 0.8, current is
                        // 0.25 and the result is 0.4, the same as 0.25 × 0.8 / 0.5.
                        float current = (0.5f / previousVolume) * cachedAudios[i].volume;
                        float newValue = current * volume * 2;
                        cachedAudios[i].volume = newValue;
                        cachedAudios[i].rolloffMode = AudioRolloffMode.Linear;
                    }
                }
                else
                {
                    cachedAudios[i].volume = volume;
                    cachedAudios[i].rolloffMode = AudioRolloffMode.Linear;
                }
            }
        }

        // Remembered so the next call can undo this scaling.
        previousVolume = volume;
    }
    #endregion
    #endregion

    #region HUD/Menu event releasing
    /// <summary>
    /// Unsubscribes the menu buttons before leaving the menu, matching ConnectToMenuEvents. Without
    /// a GUIController there is nothing to release.
    /// </summary>
    private void ReleaseMenuEvents()
    {
        if (GUIController.Instance == null)
            return;

        GUIController.Instance.RemoveOnTwitterSelectedHandler(TwitterHandler);
        GUIController.Instance.RemoveOnFacebookSelectedHandler(FacebookHandler);
        GUIController.Instance.RemoveOnGCSelectedHandler(GameCenterHandler);
        GUIController.Instance.RemoveOnPlayCurrentLevelHandler(PlayCurrentLevel);
            
        dynamicAdjusting = false;
        cachedAudios = null;
    }

    void ConnectToMenuEvents()
    {
        if (GUIController.Instance == null)
            return;
        

        GUIController.Instance.AddOnTwitterSelectedHandler(TwitterHandler);
        GUIController.Instance.AddOnFacebookSelectedHandler(FacebookHandler);
        GUIController.Instance.AddOnGCSelectedHandler(GameCenterHandler);
        GUIController.Instance.AddOnPlayCurrentLevelHandler(PlayCurrentLevel);

        // Menu slider changes are applied live while the menu is shown.
        dynamicAdjusting = true;
    }

    /// <summary>
    /// Called by each handler here that loads a new scene from a level, matching the
    /// ConnectToHUDEvents call made in OnLevelWasLoaded.
    /// </summary>
    private void ReleaseHUDEvents()
    {
        if (HUDController.Instance == null)
            return;

        HUDController.Instance.RemoveOnPauseHandler(PauseHandler);
        HUDController.Instance.RemoveOnResumeHandler(ResumeHandler);
        HUDController.Instance.RemoveOnRestartHandler(RestartHandler);
        HUDController.Instance.RemoveOnFacebookShareHandler(FacebookShareHandler);
        HUDController.Instance.RemoveOnPlayNextHandler(PlayNextLevelHandler);
        HUDController.Instance.RemoveOnPlayAgainHandler(PlayAgainHandler);
        HUDController.Instance.RemoveOnMainMenuSelectedHandler(ReturnToMenuHandler);

        dynamicAdjusting = false;
        cachedAudios = null;
    }

    void ConnectToHUDEvents()
    {
        if (HUDController.Instance == null)
            return;

        HUDController.Instance.AddOnPauseHandler(PauseHandler);
        HUDController.Instance.AddOnResumeHandler(ResumeHandler);
        HUDController.Instance.AddOnRestartHandler(RestartHandler);
        HUDController.Instance.AddOnFacebookShareHandler(FacebookShareHandler);
        HUDController.Instance.AddOnPlayNextHandler(PlayNextLevelHandler);
        HUDController.Instance.AddOnPlayAgainHandler(PlayAgainHandler);
        HUDController.Instance.AddOnMainMenuSelectedHandler(ReturnToMenuHandler);        
    }
    #endregion
}
