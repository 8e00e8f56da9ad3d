/*
 * Serializable player settings and progress; a new instance, returned when the file is missing or
 * unreadable, starts with five bombs, five hearts and every setting on.
 */
using System;

[Serializable]
public class GameData {
	public int level;
	public int coins;
	public int highScore;
	public int gameStarts;

	public int itemBombs = 5;
	public int itemHearts = 5;
	
	public bool settingsVibration = true;
	public bool settingsSounds = true;
	public bool settingsMusic = true;
	
	public bool rateUsWasMade;
	public float rateUsTimestamp = 0;
	
	public bool noAdsPurchased;
	public float purchaseNoAdsTimestamp = 0;
	
	public bool show64 = false;
	public bool show128 = false;
	public bool show256 = false;
	
	public int fireNumber = 0;
	
	public bool tosAccepted = false;
	public bool inited = false;
}
