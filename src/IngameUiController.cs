using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The in-game UI: level, score and best score, the bomb and heart buttons with their counts, and
/// the aiming hint (its label is a LegacyLocalizedItem with LocaleConst.AIM_TIME).
/// </summary>
public class IngameUiController : MonoBehaviour
{
    public Text levelText;
    public Text scoreText;
    public Text bestScoreText;

    public Button bombButton;
    public Text bombCountText;
    public Button heartButton;
    public Text heartCountText;

    public GameObject hint;

    private ItemData bombs;
    private ItemData hearts;

    private void Awake()
    {
        bombButton.onClick.AddListener(OnBombClick);
        heartButton.onClick.AddListener(OnHeartClick);
    }

    /// <summary>
    /// Shows the current values and follows their events. It is called from GameController.Init,
    /// before the level starts, so no change is missed.
    /// </summary>
    public void UpdateIngameUi()
    {
        var events = GameController.instance.events;
        events.levelChanged.AddListener(OnLevelChanged);
        events.scoreChanged.AddListener(OnScoreChanged);
        events.highScoreChanged.AddListener(OnBestScoreChanged);
        events.newHighscore.AddListener(OnBestScoreChanged);
        events.showHint.AddListener(OnShowHint);

        OnLevelChanged(GameController.instance.level);
        OnScoreChanged(GameController.instance.levelController.score);
    }

    public void InitItems(ItemData bombs, ItemData hearts)
    {
        this.bombs = bombs;
        this.hearts = hearts;

        bombs.countChanged.AddListener(OnBombsCountChanged);
        hearts.countChanged.AddListener(OnHeartsCountChanged);
        OnBombsCountChanged(bombs.count);
        OnHeartsCountChanged(hearts.count);
    }

    /// <summary>
    /// A new level also shows the stored best, which the last round may have raised.
    /// </summary>
    void OnLevelChanged(int level)
    {
        // The level index starts at 0; players count from 1.
        levelText.text = (level + 1).ToString();
        OnBestScoreChanged(GameController.instance.gameData.highScore);
    }

    void OnScoreChanged(int score)
    {
        scoreText.text = score.ToString();
    }

    void OnBestScoreChanged(int score)
    {
        bestScoreText.text = score.ToString();
    }

    void OnShowHint(bool show)
    {
        hint.SetActive(show);
    }

    void OnBombsCountChanged(int count)
    {
        bombCountText.text = count.ToString();
    }

    void OnHeartsCountChanged(int count)
    {
        heartCountText.text = count.ToString();
    }

    void OnBombClick()
    {
        bombs.use.Invoke();
    }

    void OnHeartClick()
    {
        hearts.use.Invoke();
    }
}
