/*
 * Scene singleton that owns three generic savers, one per file, and routes game data, level state
 * and analytics to them. Game data and level saves are skipped in movie mode. Loads never fail
 * outward, because the saver hands back a fresh object when a file is absent or unreadable. Level
 * saving goes through LevelDataSerializer, and level loading passes its result straight to the
 * level controller.
 */
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class SaveController : MonoBehaviour {
	public static SaveController instance;

	/// <summary>
	/// These names are appended to Application.persistentDataPath, hence the leading slash.
	/// </summary>
	private const string LEVEL_SAVE_FILE = "/levelData.dat";
	private const string DATA_SAVE_FILE = "/gameData.dat";
	private const string ANALYTICS_SAVE_FILE = "/analytics.dat";
	
	public SaveControllerAbstract<GameData> gameDataSaver;
	public SaveControllerAbstract<LevelData> levelSaver;
	public SaveControllerAbstract<AnalyticsData> analyticsSaver;

	private void Awake () {
		instance = this;
		
		// The savers exist only once this Awake has run, so other objects should not load or save
		// from their own Awake.
		InitSavers();
	}

	private void InitSavers() {
		gameDataSaver = new SaveControllerAbstract<GameData>();
		levelSaver = new SaveControllerAbstract<LevelData>();
		analyticsSaver = new SaveControllerAbstract<AnalyticsData>();
	}


	public void Load (out GameData data, string filename = DATA_SAVE_FILE) {
		gameDataSaver.Load(out data, filename);
	}
	
	public void Save (GameData data, string filename = DATA_SAVE_FILE) {
		// Movie mode plays a fresh GameData, which must not replace the player's save.
		if (GameController.movieMode) return;
		gameDataSaver.Save(data, filename);
	}
	
	/// <summary>
	/// Writes a fresh GameData to disk and returns it; unlike Save, this is not blocked by movie
	/// mode.
	/// </summary>
	public void DeleteProgress(out GameData data, string filename = DATA_SAVE_FILE) {
		gameDataSaver.DeleteProgress(out data, filename);
	}
	

	public void SaveLevel(LevelController levelController) {
		// Without a level prefab, or in movie mode, nothing is written, and any earlier level save
		// stays as it was.
		if (levelController == null || levelController.levelPrefab == null || GameController.movieMode) return;
		
		var state = LevelDataSerializer.Serialize(levelController);
		
		levelSaver.Save(state, LEVEL_SAVE_FILE);
	}
	
	public void LoadLevel() 
	{
		LevelData currentLevelData;
		// A missing or unreadable file yields an empty LevelData with no cubes, and that is still
		// passed on.
		levelSaver.Load(out currentLevelData, LEVEL_SAVE_FILE);
		
		GameController.instance.levelController.LoadLevel(currentLevelData);
	}
	
	public bool HasLevelSave() {
		return levelSaver.HasSaveFile(LEVEL_SAVE_FILE);
	}
	
	public void DeleteLevelSave() {
		levelSaver.DeleteSaveFile(LEVEL_SAVE_FILE);
	}

	public void LoadAnalytics(out AnalyticsData analyticsData) {
		analyticsSaver.Load(out analyticsData, ANALYTICS_SAVE_FILE);
	}

	public void SaveAnalytics(AnalyticsData analyticsData) {
		analyticsSaver.Save(analyticsData, ANALYTICS_SAVE_FILE);
	}
}
