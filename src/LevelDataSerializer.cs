/*
 * Builds a LevelData from the live level: score, current cube number and one CubeData for each
 * settled cube in the level prefab.
 */
using UnityEngine;

public class LevelDataSerializer {
	public static LevelData Serialize(LevelController levelController) {
		var lp = levelController.levelPrefab;
		var ld = new LevelData();
		
		ld.levelScore = levelController.score;
		ld.savedCubeNumber = levelController.GetCurrentCubeNumer();
		
		foreach (var cube in lp.cubes) {
			if (cube == null) continue;
			
			// Cubes in motion, just fired or cleared are left out, so only settled cubes are written.
			if (cube.flying || cube.moving || cube.justFired || cube.clearing) continue;

			var cd = new CubeData();
			
			cd.number = cube.number;
			
			// Position is stored in local space, while the rotation below is world rotation, so a
			// loader has to apply each in the same space.
			cd.x = cube.gameObject.transform.localPosition.x;
			cd.y = cube.gameObject.transform.localPosition.y;
			cd.z = cube.gameObject.transform.localPosition.z;

			cd.qX = cube.gameObject.transform.rotation.x;
			cd.qY = cube.gameObject.transform.rotation.y;
			cd.qZ = cube.gameObject.transform.rotation.z;
			cd.qW = cube.gameObject.transform.rotation.w;

			// Velocities come from the Rigidbody; the flag filter above does not require them to
			// be zero.
			cd.vx = cube.rb.velocity.x;
			cd.vy = cube.rb.velocity.y;
			cd.vz = cube.rb.velocity.z;

			cd.rx = cube.rb.angularVelocity.x;
			cd.ry = cube.rb.angularVelocity.y;
			cd.rz = cube.rb.angularVelocity.z;

			ld.cubes.Add(cd);
		}
		
		return ld;
	}
}
