/*
 * Flat float snapshot of one cube, since the save binder refuses UnityEngine vector and quaternion
 * types.
 */
using System;

[Serializable]
public class CubeData {
	public int number;

	public float x;
	public float y;
	public float z;

	public float qX;
	public float qY;
	public float qZ;
	public float qW;

	public float vx;
	public float vy;
	public float vz;

	public float rx;
	public float ry;
	public float rz;
}
