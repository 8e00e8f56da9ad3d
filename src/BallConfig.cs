#if UNITY_EDITOR
using UnityEditor;
#endif
using UnityEngine;

[CreateAssetMenu(fileName = "BallConfig", menuName = "Config/BallConfig", order = 1)]
public class BallConfig : ScriptableObject
{
    public GameObject explosion;
    public GameObject splatterEffect;
    public Material material;
    public Gradient ballColor;
}
