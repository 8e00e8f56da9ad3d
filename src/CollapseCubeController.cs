/*
 * Turns cube-merge events into delayed reward popups and first-day progress analytics. Start
 * subscribes to cubeCollapsed and levelChanged; OnCubeCollapsed filters the number, reports big
 * ones, stores it in savedNumber and schedules ShowCubeCollapsed two seconds later, which raises
 * showCubeCollapsedWindow or showBigCubeCollapsedWindow. The show128 and show256 flags live in
 * GameController's gameData, so those popups appear once per saved game until ResetController
 * clears them. A level change cancels any pending popup.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CollapseCubeController : MonoBehaviour
{
    /// <summary>
    /// Number for the pending popup; only the latest collapse within the two-second delay is kept.
    /// </summary>
    private int savedNumber = 128;

    public static CollapseCubeController instance;

    private const int MIN_REWARD_VALUE = 128;

    /// <summary>
    /// Flag accessors read false and drop writes while gameData is null.
    /// </summary>
    bool show64
    {
        get
        {
            return GameController.instance.gameData != null && GameController.instance.gameData.show64;
        }
        set
        {
            if (GameController.instance.gameData != null)
            {
                GameController.instance.gameData.show64 = value;
            }
        }
    }

    bool show128
    {
        get
        {
            return GameController.instance.gameData != null && GameController.instance.gameData.show128;
        }
        set
        {
            if (GameController.instance.gameData != null)
            {
                GameController.instance.gameData.show128 = value;
            }
        }
    }

    bool show256
    {
        get
        {
            return GameController.instance.gameData != null && GameController.instance.gameData.show256;
        }
        set
        {
            if (GameController.instance.gameData != null)
            {
                GameController.instance.gameData.show256 = value;
            }
        }
    }

    void Awake() {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        GameController.instance.events.cubeCollapsed.AddListener(OnCubeCollapsed);
        GameController.instance.events.levelChanged.AddListener(OnLevelChanged);
    }

    public void ResetController() {
        show64 = false;
        show128 = false;
        show256 = false;
    }

    private void OnCubeCollapsed(int number)
    {
        if (GameController.movieMode)
        {
            return;
        }

        if (number <= 64)
        {
            return;
        }

        ReportCube(number);

        // A 128 or 256 already shown is ignored, so it neither replaces savedNumber nor restarts a
        // pending timer.
        if (number == MIN_REWARD_VALUE && show128)
        {
            return;
        }

        if (number == 256 && show256)
        {
            return;
        }

        savedNumber = number;

        // Restarting the timer means a burst of merges shows one popup, for the last number;
        // Invoke looks the method up by this string, so renaming ShowCubeCollapsed breaks it.
        CancelInvoke("ShowCubeCollapsed");
        Invoke("ShowCubeCollapsed", 2f);
    }

    private bool IsFirstDay()
    {
        // True while less than 86400 has passed since the stored first-start timestamp.
        return (Timestamp.get() - GameController.instance.analyticsData.firstStartTimestamp < 86400);
    }

    /// <summary>
    /// Only numbers from 2048 to 524288 inclusive, during the first day, are reported, each at most
    /// once: a first 4096 sets its achievedNumbers flag, reports Progress_d0_4096 and saves the
    /// analytics data.
    /// </summary>
    private void ReportCube(int cubeNumber)
    {
        if (cubeNumber < 2048)
        {
            return;
        }

        if (cubeNumber > 524288)
        {
            return;
        }

        if (!IsFirstDay())
        {
            return;
        }

        AnalyticsData analyticsData = GameController.instance.analyticsData;

        int index = GameController.IndexOfCubeNumber(cubeNumber, 2048);

        if (!analyticsData.achievedNumbers[index])
        {
            analyticsData.achievedNumbers[index] = true;

            ReportCubeHelper(string.Format("Progress_d0_{0}", cubeNumber), analyticsData);
        }
    }

    private void ReportCubeHelper(string cubeId, AnalyticsData analyticsData)
    {
        ReportToFirebase(cubeId);
        ReportToAppsflyer(cubeId);

        SaveController.instance.SaveAnalytics(analyticsData);
    }

    private void ReportToFirebase(string eventType)
    {
    }

    private void ReportToAppsflyer(string eventType)
    {
    }

    void ShowCubeCollapsed()
    {
        // Returning here leaves the flags unset, so a 128 or 256 blocked by the lose window can
        // still show later.
        if (GameController.instance.uiController.IsLoseWindowActive())
        {
            return;
        }

        GameController.instance.uiController.CloseAllWindows();

        if (savedNumber == MIN_REWARD_VALUE)
        {
            if (show128)
            {
                return;
            }

            show128 = true;
        }

        if (savedNumber == 256)
        {
            if (show256)
            {
                return;
            }

            show256 = true;
        }

        // Saving after the flags are set persists them in gameData.
        GameController.instance.SaveGame();

        // Example: 1024 opens the normal window, 4096 the big one.
        if (savedNumber < 2048)
        {
            GameController.instance.events.showCubeCollapsedWindow.Invoke(savedNumber);
        } else
        {
            GameController.instance.events.showBigCubeCollapsedWindow.Invoke(savedNumber);
        }
    }

    /// <summary>
    /// Drops a popup still pending from the previous level.
    /// </summary>
    void OnLevelChanged(int level)
    {
        CancelCubeShow();
    }

    void CancelCubeShow()
    {
        CancelInvoke("ShowCubeCollapsed");
    }
}
