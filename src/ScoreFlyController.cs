/*
 * Listens for score-fly events and spawns a pooled object at the given position, showing the
 * config mesh chosen for that score.
 */
using UnityEngine;
using UnityEngine.Events;

public class ScoreFlyController : MonoBehaviour {
	[SerializeField] private ScoreFlyConfig _config;

	private void Start() {
		GameController.instance.events.scoreFly.AddListener(OnScoreFly);
	}
	
	private void OnScoreFly(int score, Vector3 pos) {
		var scoreFlyObj = PoolController.ObjectPool["score_fly"].Spawn();
		scoreFlyObj.transform.position = pos;
		
		var scoreFly = scoreFlyObj.GetComponent<ScoreFly>();
		scoreFly.SetText(_config.Meshes[GameController.IndexOfCubeNumber(score, 2)]);
		
		scoreFly.Jump();
	}
}
