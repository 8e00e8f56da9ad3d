/*
 * Holds one shared instance per game signal as a UnityEvent field, reached through
 * GameController.instance.events, so publishers call Invoke and subscribers call AddListener
 * without referencing each other. Every field is created inline, so listeners can be added right
 * after construction with no null checks. Windows mostly come as a show event paired with a closed
 * event. For example, cubeCollapsed feeds CollapseCubeController, which later raises
 * showCubeCollapsedWindow or showBigCubeCollapsedWindow.
 */
using UnityEngine;
using UnityEngine.Events;

public class EventsController
{
    /// <summary>
    /// Nested subclasses give each payload type a named, non-generic event type.
    /// </summary>
    public class IntEvent : UnityEvent<int>
    {
    }

    public class BoolEvent : UnityEvent<bool>
    {
    }

    public class StringEvent : UnityEvent<string>
    {
    }

    public class FloatEvent : UnityEvent<float>
    {
    }

    public class GameObjectEvent : UnityEvent<GameObject>
    {
    }

    public class ScoreFlyEvent : UnityEvent<int, Vector3>
    {
    }

    public class AdEvent : UnityEvent<string, bool>
    {
        // adKind, adStatus (true - success)
    }

    public class ItemEvent : UnityEvent<ItemData>
    {
    }

    public UnityEvent shakeCamera = new UnityEvent();
    /// <summary>
    /// CollapseCubeController cancels any pending collapse popup when this fires.
    /// </summary>
    public IntEvent levelChanged = new IntEvent();
    public FloatEvent levelProgressChanged = new FloatEvent();
    public IntEvent coinsChanged = new IntEvent();
    public IntEvent scoreChanged = new IntEvent();
    public IntEvent highScoreChanged = new IntEvent();
    public IntEvent newHighscore = new IntEvent();
    public ScoreFlyEvent scoreFly = new ScoreFlyEvent();
    public BoolEvent showHint = new BoolEvent();
    public IntEvent itemUsed = new IntEvent();
    public BoolEvent showLoseWindow = new BoolEvent();

    public UnityEvent rateUsWindowClosed = new UnityEvent();

    public UnityEvent showRemoveAdsWindow = new UnityEvent();
    public UnityEvent removeAdsWindowClosed = new UnityEvent();

    public BoolEvent showSettingsWindow = new BoolEvent();
    public UnityEvent settingsWindowClosed = new UnityEvent();

    public UnityEvent showSettingsInMainMenu = new UnityEvent();
    public UnityEvent settingsInMainMenuClosed = new UnityEvent();

    public UnityEvent showPrivacyWindow = new UnityEvent();
    public UnityEvent privacyWindowClosed = new UnityEvent();

    public UnityEvent showMainMenu = new UnityEvent();
    public UnityEvent mainMenuClosed = new UnityEvent();

    public BoolEvent showExitWindow = new BoolEvent();
    public UnityEvent exitWindowClosed = new UnityEvent();

    public UnityEvent showAdWindow = new UnityEvent();
    public UnityEvent adWindowClosed = new UnityEvent();

    public UnityEvent restartGame = new UnityEvent();
    public UnityEvent reviveGame = new UnityEvent();

    public AdEvent adStarted = new AdEvent();
    public AdEvent adFinished = new AdEvent();
    public UnityEvent adDisplayed = new UnityEvent();

    public BoolEvent settingsVibrationChanged = new BoolEvent();
    public BoolEvent settingsSoundChanged = new BoolEvent();
    public BoolEvent settingsMusicChanged = new BoolEvent();

    public StringEvent playSound = new StringEvent();
    public StringEvent playMusic = new StringEvent();

    /// <summary>
    /// Carries the merged cube's number; CollapseCubeController ignores 64 and below.
    /// </summary>
    public IntEvent cubeCollapsed = new IntEvent();

    public BoolEvent showBombNotification = new BoolEvent();

    public BoolEvent adReadyStateChanged = new BoolEvent();

    /// <summary>
    /// Raised for saved numbers below 2048; 2048 and above go to showBigCubeCollapsedWindow.
    /// </summary>
    public IntEvent showCubeCollapsedWindow = new IntEvent();
    public UnityEvent cubeCollapsedClosed = new UnityEvent();

    public IntEvent showBigCubeCollapsedWindow = new IntEvent();
    public UnityEvent bigCubeCollapsedClosed = new UnityEvent();
}
