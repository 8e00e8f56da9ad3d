#if UNITY_EDITOR
using UnityEditor;
#endif
using UnityEngine;

[CreateAssetMenu(fileName = "ItemConfig", menuName = "Config/Item", order = 3)]
public class ItemConfig : ScriptableObject
{
    public ItemType type;
    public Sprite icon;
}
