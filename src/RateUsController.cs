/*
 * Decides when to offer a rate-us prompt (after enough levels, after play time, or on a 2048 cube)
 * and opens the store page. Each check first requires that no rating was made and that the last
 * prompt is more than a day old.
 */
using UnityEngine;

public class RateUsController : MonoBehaviour {
	public static RateUsController instance;
	public const string PL_AFTER_CUBE_2048 = "after_cube_2048";
	public const string PL_AFTER_LEVEL_20 = "after_level_20";
	public const string PL_AFTER_20_MIN = "after_20_min";
	
	private static float TIME_TO_RATE_US = 15 * 60; // 15m
	private static int LEVEL_TO_RATE_US = 20; // 20 

	private void Awake () {
		instance = this;
	}

	public bool NeedToShowRateUsLevel (int level) {
		if (!IsRateUsReady()) return false;

		// Levels since the last prompt level; with rateUsLevel 5, level 25 gives 20 and passes.
		var levelPassed = level - GameController.instance.analyticsData.rateUsLevel;
		
		return levelPassed >= LEVEL_TO_RATE_US;
	}

	public bool NeedToShowRateUsTime(int level) {
		if (!IsRateUsReady()) return false;
		
		// Time.time counts seconds since the app started, so this passes after 900 seconds of the
		// current session.
		return Time.time > TIME_TO_RATE_US;
	}
	
	public bool NeedToShowRateUsAfterCollapse(int cubeNumber) {
		if (!IsRateUsReady()) return false;
		
		return cubeNumber == 2048;
	}
	
	
	private bool IsRateUsReady() {
		if (GameController.instance.gameData.rateUsWasMade) return false;

		var analyticsData = GameController.instance.analyticsData;
		
		return (analyticsData.lastRateUsTimestamp == 0 || Timestamp.get() - analyticsData.lastRateUsTimestamp > 24 * 60 * 60); // 1 day
	}
	
	public static void RateUs() {
		Debug.Log("RateUs");
		
		Application.OpenURL("market://details?id=com.zennetia.chainball");
	}
}
