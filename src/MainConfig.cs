/*
 * Scene singleton that holds the level queue and the prefabs and effects for special cubes, items
 * and feedback. It also maps a level index to a LevelConfig.
 */
using UnityEngine;

public class MainConfig : MonoBehaviour
{
    [HideInInspector] public static MainConfig instance;

    public LevelsQueue levels;

    [Space(10f)]
    public GameObject scoreFlyPrefab;
    public GameObject collapseEffect;

    [Space(10f)]
    public DynamitePrefab dynamite;
    public GameObject dynamiteExplosion;

    [Space(10f)]
    public JokerPrefab joker;
    public GameObject jokerEffect;

    [Space(10f)]
    public AdCubePrefab adCube;
    public GameObject adCubeEffect;

    [Space(10f)]
    public CoinPrefab coin;
    public GameObject coinEffect;

    [Space(10f)]
    public GameObject victoryEffect;

    [Space(10f)]
    public GameObject aimingPrefab;

    [Space(10f)]
    public ItemConfig bombConfig;
    public ItemConfig heartConfig;

    [Space(10f)]
    public CubePrefab cubeVariant2;
    public CubePrefab cubeVariant2048;
    public Sprite cubeVariant2048icon;

    private void Awake()
    {
        instance = this;
    }
    
    /// <summary>
    /// levelIndex must be non-negative, because C# % keeps the sign and a negative index would
    /// fail. Indexes wrap: with 12 levels, index 13 returns levels[1]. When randomFirstLevel is
    /// set, index 0 picks a random level on each call.
    /// </summary>
    public LevelConfig GetLevelConfig(int levelIndex)
    {
        if (GameController.randomFirstLevel)
            if (levelIndex == 0)
            {
                return levels.levels[UnityEngine.Random.Range(0, levels.levels.Count)];
            }
        return levels.levels[levelIndex % levels.levels.Count];
    }
}
