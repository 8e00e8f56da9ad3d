/*
 * Central singleton that loads saved progress and analytics, wires level and window events, and
 * moves the player through levels. Start loads data and initialises rewarded buttons, then Init
 * subscribes handlers, counts the launch, saves and starts the level. Level and coins write
 * through to gameData and raise change events, so gameData must be loaded before they are used.
 * Completing, failing or restarting a level all increment the level, save, and start the next one.
 * Window events pause the LevelController, and Update saves play time when analytics thresholds
 * are crossed.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;


public class GameController : MonoBehaviour {

    [HideInInspector]
    public static GameController instance;
    [HideInInspector]
    public GameData gameData;
    [HideInInspector]
    public AnalyticsData analyticsData;
    [HideInInspector]
    public LevelController levelController;
    /// <summary>
    /// Named identifiers for ad placements and events, defined as string values.
    /// </summary>
    public const string PL_INTER_COIN = "ad_coin";
    public const string PL_INTER_NEW_CUBE = "new_cube";
    public const string PL_INTER_OLD_CUBE = "old_cube";
    public const string PL_INTER_RESTART_OPTIONS = "restart_options";
    public const string PL_INTER_LEVEL_END = "level_end";
    public const string PL_INTER_CHEAT = "cheat_panel";
    public const string PL_REWARDED_REVIVE = "revive";
    public const string PL_REWARDED_GET_ITEM_IN_GAME_HEART = "get_item_in_game_heart";
    public const string PL_REWARDED_GET_ITEM_IN_GAME_BOMB = "get_item_in_game_bomb";
    public const string PL_REWARDED_GET_ITEM_NEW_CUBE = "get_item_new_cube";
    public const string PL_REWARDED_CHEAT = "cheat";
    public const string RATE_US = "rate_us";
    public const string PAYMENT_SUCCEEDED = "payment_succeed";
    public static string PL_BANNER = "banner";
    [HideInInspector]
    public InputController inputController;
    [HideInInspector]
    public EventsController events;
    [HideInInspector]
    public bool gameStarted;

    public CameraController cameraController;

    public IngameUiController ingameUi;
    public UiController uiController;
    public GameObject mainMenuPrefab;

    [HideInInspector]
    public ItemController itemController;

    [SerializeField]
    private RewardedAdButton[] _rewardedButtons;
    
    private bool firebaseStarted = false;

    public static bool movieMode = false;
    [HideInInspector]
    public static bool useShuffle = false;
    [HideInInspector]
    public static bool randomFirstLevel = false;
    public bool needSendLevelStart = true;
    [HideInInspector]
    public bool firstTimeStart = true;

    [HideInInspector]
    public int level
    {
        // Each assignment updates gameData and raises levelChanged with the new value.
        set
        {
            gameData.level = value;
            events.levelChanged.Invoke(value);
        }
        get { return gameData.level; }
    }

    [HideInInspector]
    public int coins
    {
        set
        {
            gameData.coins = value;
            events.coinsChanged.Invoke(value);
        }
        get { return gameData.coins; }
    }


    /// <summary>
    /// Events are created here, not in Start, so other components can subscribe in their own Start,
    /// as CameraController does.
    /// </summary>
    private void Awake()
    {
        Application.targetFrameRate = 60;
        instance = this;
        levelController = GetComponent<LevelController>();
        inputController = GetComponent<InputController>();
        uiController = GetComponent<UiController>();
        itemController = GetComponent<ItemController>();
        // Frame rate is capped at 60 here.
        events = new EventsController();
    }

    private void OnValidate()
    {
        // Runs in the editor and collects every RewardedAdButton, inactive ones included (true),
        // into the serialized array that Start initialises.
        _rewardedButtons = FindObjectsOfType<RewardedAdButton>(true);
    }

    private void InitGameAnalytics()
    {
    }

    private void Start()
    {
        // In movieMode nothing is loaded; a fresh GameData is used.
        if (!movieMode)
            SaveController.instance.Load(out gameData, "/gameData.dat");
        else gameData = new GameData();

        // Marks the data as ready, which lets SaveGame write.
        gameData.inited = true;

        SaveController.instance.LoadAnalytics(out analyticsData);
        // gameStarts is still 0 only on the first launch, because Init increments and saves it.
        // The first-start timestamp is therefore written once.
        if (gameData.gameStarts == 0)
        {
            analyticsData.firstStartTimestamp = Timestamp.get();
            SaveController.instance.SaveAnalytics(analyticsData);
        }

        GameClock.Instance.StartPlayTime = analyticsData.playTime;

        // The ad counter restarts at zero on each launch.
        analyticsData.adsCount = 0;

        foreach(var r in _rewardedButtons)
            r.Init();

        Init();
    }

    private void OnPrivacyWindowClosed()
    {
        PlayerPrefs.SetInt("terms_applied", 1);
        uiController.ingameUi.gameObject.SetActive(true);
        Init();
    }

    /// <summary>
    /// Handlers are subscribed before StartLevel, so events from the first level are caught.
    /// </summary>
    private void Init()
    {
        levelController.levelCompleted.AddListener(OnLevelCompleted);
        levelController.levelFailed.AddListener(OnLevelFailed);
        events.adStarted.AddListener(OnAdStarted);
        events.adFinished.AddListener(OnAdFinished);
        events.rateUsWindowClosed.AddListener(OnWindowClosed);
        events.showRemoveAdsWindow.AddListener(OnShowWindow);
        events.removeAdsWindowClosed.AddListener(OnWindowClosed);
        events.showSettingsWindow.AddListener(OnShowWindow);
        events.settingsWindowClosed.AddListener(OnWindowClosed);
        events.showExitWindow.AddListener(OnShowWindow);
        events.exitWindowClosed.AddListener(OnWindowClosed);
        events.showCubeCollapsedWindow.AddListener(OnShowWindow);
        events.cubeCollapsedClosed.AddListener(OnWindowClosed);
        events.showBigCubeCollapsedWindow.AddListener(OnShowWindow);
        events.bigCubeCollapsedClosed.AddListener(OnWindowClosed);

        gameData.gameStarts++;

        SaveController.instance.Save(gameData, "/gameData.dat");

        ingameUi.UpdateIngameUi();
        SoundController.instance.Init();

        // Items must be set up before InitItems reads their bomb and heart counts.
        itemController.Init(levelController);
        ingameUi.InitItems(itemController.bombs, itemController.hearts);

        // Example: on the first and second launches gameStarts is 1 and 2, so needSendLevelStart
        // stays true. From the third launch it becomes false.
        if (this.gameData.gameStarts > 2)
        {
            this.needSendLevelStart = false;
        }

        StartLevel();

        if (movieMode)
            uiController.ingameUi.gameObject.SetActive(false);
    }

    private void MuteGame(bool mute)
    {
        Debug.Log("MuteGame " + mute);

        SoundController.instance.MuteMusic(mute);
    }

    private void OnFirebaseReady()
    {
    }

    public void OnTosAccepted()
    {
        gameData.tosAccepted = true;
        SaveGame();
    }

    public void StartMenuClicked()
    {
        gameStarted = true;
        Destroy(mainMenuPrefab);
        inputController.active = true;
        StartLevel();
    }

    public void CheatLevelUp()
    {
        // The setter raises levelChanged, and StartLevel raises it again.
        level++;
        StartLevel();
    }

    public void CheatLevelDown()
    {
        level--;
        // Wraps below zero to the last queued level: from 0 with 10 levels, level becomes 9.
        // levelChanged first fires with -1.
        if (level < 0)
            level = MainConfig.instance.levels.levels.Count - 1;
        StartLevel();
    }


    public void CheatWin()
    {
        levelController.CheatWin();
    }

    public void CheatLose()
    {
        levelController.CheatLose();
    }

    private void OnLevelCompleted()
    {
        level++;
        SaveController.instance.Save(gameData, "/gameData.dat");
        ResetCubeShow();

        StartLevel();
    }

    /// <summary>
    /// A failed level still advances to the next index, the same as a completed one.
    /// </summary>
    private void OnLevelFailed()
    {
        ResetCubeShow();

        level++;
        SaveController.instance.Save(gameData, "/gameData.dat");
        StartLevel();
    }

    public void StartLevel(bool instant = false)
    {
        // The old level is cleared first, then the config is chosen by index. The first call of a
        // session passes instant as true through firstTimeStart.
        levelController.ClearLevel(false);

        var config = MainConfig.instance.GetLevelConfig(level);
        levelController.StartLevel(config, gameData.gameStarts, level, (this.firstTimeStart || instant));
        events.levelChanged.Invoke(level);
        this.firstTimeStart = false;
    }

    public void RestartLevel()
    {
        levelController.OnManualRestartFromSettings();

        // The level save is deleted, and the counter moves on rather than replaying the same
        // index.
        SaveController.instance.DeleteLevelSave();
        
        ResetCubeShow();
        
        level++;
        SaveController.instance.Save(gameData, "/gameData.dat");
        StartLevel();
        
    }

    public void AddCoin()
    {
        coins++;
    }

    public void ProcessInputFire()
    {
        // Input is dropped while time is frozen, for example during a pause.
        if (Time.timeScale == 0)
            return;

        levelController.ProcessInputFire();
    }

    public void ProcessInputMove(Vector2 delta)
    {
        if (Time.timeScale == 0)
            return;

        levelController.ProcessInputMove(delta);
    }

    private void OnAdStarted(string type, bool result)
    {
    }

    private void OnAdFinished(string type, bool result)
    {
    }

    /// <summary>
    /// These overloads discard the event payload so that events of different types can share the
    /// same pause handler.
    /// </summary>
    private void OnShowWindow(string val)
    {
        OnShowWindow();
    }

    private void OnShowWindow(int val)
    {
        OnShowWindow();
    }

    private void OnShowWindow(bool val)
    {
        OnShowWindow();
    }

    private void OnShowWindow()
    {
        levelController.Pause(true);
    }

    private void OnWindowClosed()
    {
        levelController.Pause(false);
    }

    /// <summary>
    /// IsPlayTimeAchieved reports each threshold once, so the save happens only on the frames where
    /// a threshold is crossed.
    /// </summary>
    private void Update()
    {
        if (this.IsPlayTimeAchieved() > 0)
            this.SavePlayTime();
    }

    public void SaveGame()
    {
        // Saving is skipped until Start has set inited.
        if (!gameData.inited)
            return;
        SaveController.instance.Save(gameData, "/gameData.dat");
    }

    public void ResetCubeShow()
    {
        if (gameData == null)
            return;
        
        gameData.show64 = false;
        gameData.show128 = false;
        gameData.show256 = false;
    }

    /// <summary>
    /// State is saved before the level is cleared, so the cleared level can be restored later.
    /// </summary>
    public void ShowMainMenu()
    {
        levelController.SaveState();
        levelController.ClearLevel(true); 
    }

    public void StartNewGame()
    {
        StartLevel(true);
    }

    /// <summary>
    /// Counts the doublings from zeroIndexNumber up to cubeNumber. For example, 2 gives 0, 64 gives
    /// 5 (4, 8, 16, 32, 64), and with a zero index of 4, 16 gives 2. Invalid input logs an error
    /// and returns 0, which is the same as a valid index 0.
    /// </summary>
    public static int IndexOfCubeNumber(int cubeNumber, int zeroIndexNumber = 2)
    {
        if (cubeNumber < zeroIndexNumber)
        {
            Debug.LogError(string.Format("Cube Number can't be less than Zero Index Number. Entered numbers cubeNumber={0}, zeroIndexNumber={1}", cubeNumber, zeroIndexNumber));
            return 0;
        }

        if (!Mathf.IsPowerOfTwo(zeroIndexNumber) || !Mathf.IsPowerOfTwo(cubeNumber))
        {
            Debug.LogError(string.Format("Cube Number and Zero Index Number must be numbers with power of two. Entered numbers cubeNumber={0}, zeroIndexNumber={1}", cubeNumber, zeroIndexNumber));
            return 0;
        }

        int tempNumber = zeroIndexNumber;
        int index = 0;
        while (tempNumber != cubeNumber)
        {
            tempNumber *= 2;
            index++;
        }

        return index;
    }

    public void SavePlayTime()
    {
        // Copies the clock's running total into analytics and saves it.
        this.analyticsData.playTime = GameClock.Instance.TimeInGame;

        SaveController.instance.SaveAnalytics(this.analyticsData);
    }

    private int IsPlayTimeAchieved()
    {
        // since all events sent - return "no event"
        if (this.analyticsData.playTime_1000 && 
            this.analyticsData.playTime_1800 && 
            this.analyticsData.playTime_2300)
        {
            return 0;
        }

        // Only the lowest unsent threshold is marked per call, and a time must be strictly greater
        // than it. A jump from 900 to 2400 therefore reports 1000, 1800 and 2300 on three separate
        // calls.
        int playTime = GameClock.Instance.TimeInGame;
        if (!this.analyticsData.playTime_1000 && playTime > 1000) 
        { 
            this.analyticsData.playTime_1000 = true; 
            return 1000;
        }
        if (!this.analyticsData.playTime_1800 && playTime > 1800) 
        {
            this.analyticsData.playTime_1800 = true; 
            return 1800;
        }
        if (!this.analyticsData.playTime_2300 && playTime > 2300) 
        {
            this.analyticsData.playTime_2300 = true; 
            return 2300;
        }
        
        // no events
        return 0;
    }


}
