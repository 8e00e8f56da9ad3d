/*
 * Serializable snapshot of a level: its score, the saved cube number and its settled cubes.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class LevelData {
	public int levelScore;
	public int savedCubeNumber;
	
	public List<CubeData> cubes = new List<CubeData>();
}
