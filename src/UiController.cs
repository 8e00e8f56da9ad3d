using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Opens the lose window and the get-item window on their events and raises what their buttons
/// and closing mean for the game.
/// </summary>
public class UiController : MonoBehaviour
{
    public static UiController instance;

    public IngameUiController ingameUi;

    public GameObject loseWindow;
    public Button restartButton;
    /// <summary>
    /// Placement GameController.PL_REWARDED_REVIVE.
    /// </summary>
    public RewardedAdButton reviveButton;

    public GetItemWindow getItemWindow;

    /// <summary>
    /// Raised when the open get-item window closes: cubeCollapsedClosed or bigCubeCollapsedClosed,
    /// after the event that opened it.
    /// </summary>
    private UnityEvent getItemWindowClosed;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        var events = GameController.instance.events;
        events.showLoseWindow.AddListener(OnShowLoseWindow);
        events.showCubeCollapsedWindow.AddListener(OnShowCubeCollapsedWindow);
        events.showBigCubeCollapsedWindow.AddListener(OnShowBigCubeCollapsedWindow);

        restartButton.onClick.AddListener(OnRestartClick);
        reviveButton.reward.AddListener(OnRevive);
    }

    /// <summary>
    /// GetItemWindow calls this whenever it closes (close button, OK once the items are given, or
    /// CloseAllWindows); only the closing of a shown window raises its event.
    /// </summary>
    public void OnGetItemWindowClosed()
    {
        if (getItemWindowClosed != null)
        {
            var closed = getItemWindowClosed;
            getItemWindowClosed = null;
            closed.Invoke();
        }
    }

    public bool IsLoseWindowActive()
    {
        return loseWindow.activeSelf;
    }

    public void CloseAllWindows()
    {
        loseWindow.SetActive(false);
        getItemWindow.CloseWindow();
    }

    void OnShowLoseWindow(bool newHighscore)
    {
        loseWindow.SetActive(true);
    }

    void OnRestartClick()
    {
        loseWindow.SetActive(false);
        GameController.instance.events.restartGame.Invoke();
    }

    void OnRevive()
    {
        loseWindow.SetActive(false);
        GameController.instance.events.reviveGame.Invoke();
    }

    void OnShowCubeCollapsedWindow(int number)
    {
        ShowGetItemWindow(number, GameController.instance.events.cubeCollapsedClosed);
    }

    void OnShowBigCubeCollapsedWindow(int number)
    {
        ShowGetItemWindow(number, GameController.instance.events.bigCubeCollapsedClosed);
    }

    void ShowGetItemWindow(int number, UnityEvent closed)
    {
        getItemWindowClosed = closed;
        getItemWindow.OnShow(GameController.instance.itemController.GetRewardForCubeNumber(number));
    }
}
