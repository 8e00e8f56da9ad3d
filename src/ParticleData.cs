/*
 * Plain holder for one splatter decal's position, Euler rotation, size and color.
 */
using UnityEngine;

public class ParticleData
{
	public Vector3 position;
	public Vector3 rotation;
	public float size;
	public Color color;
}
