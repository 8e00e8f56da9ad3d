using UnityEngine;

public class ScriptableobjectObjectPoolTest : MonoBehaviour
{
    [SerializeField]
    private ScriptableObjectObjectPool _objectPool;

    [SerializeField]
    private int numberstospawn = 1000;

    // Start is called before the first frame update
    void Start()
    {
        _objectPool.Init();
    }

    // Update is called once per frame
    void Update()
    {
        // Spawns at most one object per pool each frame, until each pool's Count reaches
        // numberstospawn.
        if (_objectPool["Cubes"].Count < numberstospawn)
        {
            _objectPool["Cubes"].Spawn(transform.position);
        }

        if (_objectPool["Spheres"].Count < numberstospawn)
        {
            _objectPool["Spheres"].Spawn(transform.position);
        }
    }
}
