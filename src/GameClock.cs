using UnityEngine;

/// <summary>
/// Counts the player's total play time in whole seconds: the saved time the clock resumes from
/// plus the unscaled seconds since it was set.
/// </summary>
public class GameClock
{
    private static GameClock instance;

    public static GameClock Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameClock();
            }
            return instance;
        }
    }

    private int startPlayTime;
    private float startTime;

    private GameClock()
    {
        startTime = Time.unscaledTime;
    }

    /// <summary>
    /// Play time saved by earlier sessions; setting it restarts the count from now.
    /// </summary>
    public int StartPlayTime
    {
        get { return startPlayTime; }
        set
        {
            startPlayTime = value;
            startTime = Time.unscaledTime;
        }
    }

    public int TimeInGame
    {
        get { return startPlayTime + (int)(Time.unscaledTime - startTime); }
    }
}
