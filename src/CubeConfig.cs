/*
 * Serializable position, rotation and number describing one cube placement.
 */
using UnityEngine;

[System.Serializable]
public class CubeConfig
{
    public Vector3 Position;

    public Quaternion Rotation;

    public int Number;
}
