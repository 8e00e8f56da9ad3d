/*
 * Holds one level's cubes and coins, the areas used to query them, and the level's physics and
 * animation effects. SetLevelConfig and SetLevelController must run before skins are processed,
 * cubes are created or a save is loaded, since those read the config's cube set and hand the
 * controller to each new cube. Cubes flagged clearing are destroyed in batches from LateUpdate,
 * and all area queries share one 64-slot collider buffer. Floor tweens and upward forces shake the
 * pile after the cubes are marked as shuffling.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;


public class LevelPrefab: MonoBehaviour
{
    /// <summary>
    /// Their midpoint centres the fire zone in ClearCubesInFireZone.
    /// </summary>
    public Transform point1;
    public Transform point2;

    /// <summary>
    /// Filled from children in Awake, then changed by AddCube, RemoveCube, skin processing, loading
    /// and zone clearing; it may hold cubes flagged clearing until the next LateUpdate sweep.
    /// </summary>
    [HideInInspector]
    public List<CubePrefab> cubes = new List<CubePrefab>();
    [HideInInspector]
    public List<CoinPrefab> coins = new List<CoinPrefab>();

    LevelConfig levelConfig;
    LevelController levelController;

    public BoxCollider coinDropArea;
    public BoxCollider deathArea;
    public BoxCollider bombNoticeArea;
    public GameObject floor;
    public GameObject shakeBlocker;

    private int counter = 0;

    void Awake()
    {
        // Only active children are found, because GetComponentsInChildren is called without
        // includeInactive.
        this.cubes.AddRange(this.gameObject.GetComponentsInChildren<CubePrefab>());
        this.coins.AddRange(this.gameObject.GetComponentsInChildren<CoinPrefab>());
    }

    public void SetLevelController(LevelController levelController)
    {
        this.levelController = levelController;

        // Cubes created later by skin processing, config creation or loading get the controller
        // where they are made.
        foreach (CubePrefab cube in cubes)
        {
            cube.levelController = levelController;
        }
    }

    public void SetLevelConfig(LevelConfig levelConfig)
    {
        this.levelConfig = levelConfig;
    }

    /// <summary>
    /// Replaces each cube with a fresh copy of its number's template from the config's cube set,
    /// keeping position and rotation. Old cubes are flagged clearing and hidden first. A cube whose
    /// number has no template is dropped and not replaced.
    /// </summary>
    public void ProcessCubesSkins()
    {
        var newCubes = new List<CubePrefab>();
        foreach (var oldCube in this.cubes)
        {
            oldCube.clearing = true;
            oldCube.gameObject.SetActive(false);

            var template = levelConfig.cubeSet.GetCubeByNumber(oldCube.number);
            if(template != null)
            {
                GameObject go = GameObject.Instantiate(template.gameObject, this.gameObject.transform);
                go.transform.position = oldCube.gameObject.transform.position;
                go.transform.rotation = oldCube.gameObject.transform.rotation;

                CubePrefab newCube = go.GetComponent<CubePrefab>(); 
                newCube.levelController = levelController;
                newCubes.Add(newCube);
            }
        }

        // Runs before AddRange, so the clear-all pass removes and destroys only the old cubes.
        ClearCubes(true);
        cubes.AddRange(newCubes);
    }

    /// <summary>
    /// Appends cubes built from the config's cube list to any cubes already present; entries whose
    /// number has no template are skipped.
    /// </summary>
    public void CreateCubesFromLevelConfig()
    {
        var newCubes = new List<CubePrefab>();

        foreach (var config in levelConfig.cubesOnLevel)
        {
            var template = levelConfig.cubeSet.GetCubeByNumber(config.Number);
            if (template != null)
            {
                // Instantiating the component clones the whole template object under this level
                // and returns the clone's CubePrefab, so from here on template refers to the new
                // cube.
                template = GameObject.Instantiate(template, this.transform);
                template.transform.position = config.Position;
                template.transform.rotation = config.Rotation;
                template.levelController = levelController;

                newCubes.Add(template);
            }
        }

        cubes.AddRange(newCubes);
    }

    private void LateUpdate()
    {
        counter++;

        // On every 50th frame (frames 50, 100, 150…), cubes flagged clearing are destroyed in one
        // pass instead of on every frame.
        if (counter % 50 == 0)
        {
            ClearCubes();
        }
    }


    /// <summary>
    /// Walks backwards, so removing an entry does not shift the entries still to be visited. With
    /// clearAll, every cube is removed and destroyed; otherwise only those flagged clearing are.
    /// Unlike RemoveCube, it does not call the cube's Clear.
    /// </summary>
    private void ClearCubes(bool clearAll = false)
    {
        for (int i = cubes.Count - 1; i >= 0; i--)
        {
            var cube = cubes[i];

            if (cube.clearing || clearAll)
            {
                if (cube != null)
                {
                    cubes.Remove(cube);

                    if (cube.gameObject != null)
                    {
                        Destroy(cube.gameObject);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Calls each coin's Clear before destroying its object and empties the list from the end.
    /// </summary>
    void ClearCoins()
    {
        for (int i = coins.Count - 1; i >= 0; i--)
        {
            var coin = coins[i];
            this.coins.Remove(coin);

            coin.Clear();
            Destroy(coin.gameObject);
        }
    }

    public void AddCube(CubePrefab cube)
    {
        this.cubes.Add(cube);
    }

    /// <summary>
    /// Ignores null input; otherwise the cube leaves the list, runs its Clear and has its object
    /// destroyed.
    /// </summary>
    public void RemoveCube(CubePrefab cube)
    {
        if (cube == null) return;

        this.cubes.Remove(cube);

        cube.Clear();
        Destroy(cube.gameObject);
    }

    public void AddCoin(CoinPrefab coin)
    {
        this.coins.Add(coin);
    }

    /// <summary>
    /// Also works for a coin that is not in the list: Clear and Destroy run either way.
    /// </summary>
    public void ClearCoin(CoinPrefab coin)
    {
        coin.Clear();

        if (coins.Contains(coin))
        {
            coins.Remove(coin);
        }

        Destroy(coin.gameObject);
    }


    public void Clear()
    {
        this.ClearCubes(true);
        this.ClearCoins();
    }

    /// <summary>
    /// Switches cubes between kinematic and simulated. With keepSpeed, each cube's speed is saved
    /// on the way to kinematic and restored on the way back, so a pause and a resume that both pass
    /// keepSpeed carry motion over. Cubes without a Rigidbody are skipped.
    /// </summary>
    public void ToggleCubePhysics(bool physicsIsOn, bool keepSpeed = false)
    {
        foreach (var cube in cubes)
        {
            if (cube.rb != null)
            {
                if (!physicsIsOn && keepSpeed)
                {
                    cube.SaveSpeed();
                }

                cube.rb.isKinematic = !physicsIsOn;

                if (physicsIsOn && keepSpeed)
                {
                    cube.RestoreSpeed();
                }
            }
        }
    }


    /// <summary>
    /// Hides cubes without removing them from the list; GetCubeNumbers then skips them.
    /// </summary>
    public void DisableCubes()
    {
        for (int i = 0; i < cubes.Count; i++)
        {
            cubes[i].gameObject.SetActive(false);
        }
    }


    public void EnableCubes()
    {
        for (int i = 0; i < cubes.Count; i++)
        {
            cubes[i].gameObject.SetActive(true);
        }
    }



    /// <summary>
    /// Lifts each cube 9 units and drops it back to its height with a 1 s bounce tween, each cube
    /// starting 0.1 s after the previous one; physics stays off meanwhile. A second, empty sequence
    /// per cube plays the drop haptic and sound 0.5 s into that cube's fall. With 3 cubes, the
    /// start delays are 0, 0.1 and 0.2 s, so the callback runs at about 1.2 s; with no cubes,
    /// physics stays off and the callback is never called.
    /// </summary>
    public void PlayStartAnimation(UnityEngine.Events.UnityAction callback)
    {
        Debug.Log("LP::PlayStartAnimation");
        startAnimationCallback = callback;

        float startDelay = 0f;

        ToggleCubePhysics(false, false);

        for (int i = 0; i < cubes.Count; i++)
        {
            var cube = cubes[i];

            Vector3 endPos = cube.transform.position;
            Vector3 startPos = cube.transform.position;
            startPos.y += 9f;
            cube.transform.position = startPos;

            var seq = DG.Tweening.DOTween.Sequence();
            seq.AppendInterval(startDelay);
            seq.Append(cube.transform.DOMoveY(endPos.y, 1f).SetEase(Ease.OutBounce));
            seq.PlayForward();
            
            // Only the last cube gets the completion handler: it starts latest and all drops last
            // the same time, so it finishes last.
            if(i == cubes.Count-1)
            {
                seq.OnComplete(OnStartAnimComplete);
            }

            var seq2 = DG.Tweening.DOTween.Sequence();

            seq2.AppendInterval(startDelay + 0.5f);
            seq2.PlayForward();
            seq2.OnComplete(OnFallComplete);

            startDelay += 0.1f;
        }
    }

    void OnFallComplete()
    {
        TapticsManagerCustom.Light();
        GameController.instance.events.playSound.Invoke("SOUND_CUBE_DROP");
    }

    void OnStartAnimComplete()
    {
        ToggleCubePhysics(true, false);
        this.startAnimationCallback.Invoke();
    }

    private UnityEngine.Events.UnityAction startAnimationCallback;


    /// <summary>
    /// Lists each distinct number among active cubes in list order; for example, cubes 2, 4, 2 give
    /// [2, 4].
    /// </summary>
    public List<int> GetCubeNumbers()
    {
        var nums = new List<int>();

        foreach (CubePrefab cube in cubes)
        {
            if (cube == null) continue;
            if (!cube.gameObject.activeSelf) continue;
            if (nums.Contains(cube.number)) continue;

            nums.Add(cube.number);        
        }

        return nums;
    }



    /// <summary>
    /// Picks a uniform random point inside the box in world axes, adding the centre to the position
    /// without rotation or scale. Position (0,5,0), centre (0,1,0) and size (4,2,4) give x and z in
    /// [-2,2] and y in [5,7].
    /// </summary>
    public Vector3 GetPointInCoinDropArea()
    {
        Vector3 result = this.coinDropArea.gameObject.transform.position;
        result += this.coinDropArea.center;

        result.x += UnityEngine.Random.Range(-this.coinDropArea.size.x / 2f, this.coinDropArea.size.x / 2f);
        result.y += UnityEngine.Random.Range(-this.coinDropArea.size.y / 2f, this.coinDropArea.size.y / 2f);
        result.z += UnityEngine.Random.Range(-this.coinDropArea.size.z / 2f, this.coinDropArea.size.z / 2f);

        return result;
    }


    /// <summary>
    /// Builds the overlap box from the death area's centre, half its size and its rotation, and
    /// clears every cube found in it.
    /// </summary>
    public void ClearCubesInDeathZone()
    {
        var pos = this.deathArea.center + this.deathArea.transform.position;

        var halfSize = this.deathArea.size / 2f;
        var orientation = this.deathArea.transform.rotation;

        this.ClearCubesInZone(pos, halfSize, orientation);
    }

    /// <summary>
    /// Uses a fixed box with half-extents 2.5, 0.5 and 0.4, centred midway between point1 and
    /// point2 and oriented like the death area, and clears only flying cubes.
    /// </summary>
    public void ClearCubesInFireZone()
    {
        Vector3 point1 = this.point1.position;
        Vector3 point2 = this.point2.position;

        var pos = (point1 + point2)/2f;
        var halfSize = new Vector3(2.5f, 0.5f, 0.4f);
        var orientation = this.deathArea.transform.rotation;

        this.ClearCubesInZone(pos, halfSize, orientation, true);
    }

    /// <summary>
    /// Shared by all overlap queries; a query reports at most 64 colliders.
    /// </summary>
    Collider[] _collidersBuffer = new Collider[64];

    /// <summary>
    /// Each collider that carries a CubePrefab is cleared, removed from the list and destroyed;
    /// with onlyFlying set, cubes that are not flying are left alone.
    /// </summary>
    public void ClearCubesInZone(Vector3 pos, Vector3 halfSize, Quaternion orientation, bool onlyFlying = false)
    {
        int colliders = Physics.OverlapBoxNonAlloc(pos, halfSize, _collidersBuffer, orientation);

        if (colliders <= 0)
        {
            return;
        }

        for (int i = 0; i < colliders; ++i)
        {
            if (_collidersBuffer[i].TryGetComponent(out CubePrefab cube))
            {
                if (onlyFlying == false || cube.flying)
                {
                    cube.Clear();
                    cubes.Remove(cube);

                    if (cube.gameObject != null)
                    {
                        Destroy(cube.gameObject);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns true as soon as an overlapping collider in the box belongs to the given cube.
    /// </summary>
    public bool IsThisCubeInZone(CubePrefab cube, Vector3 pos, Vector3 halfSize, Quaternion orientation)
    {
        int colliders = Physics.OverlapBoxNonAlloc(pos, halfSize, _collidersBuffer, orientation);

        if (colliders <= 0)
        {
            return false;
        }

        for (int i = 0; i < colliders; i++)
        {
            if (_collidersBuffer[i].TryGetComponent(out CubePrefab cubePrefab))
            {
                if (cubePrefab == cube)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Decides by world z alone: a cube at z 2.9 counts, a cube at z 3 does not.
    /// </summary>
    public bool IsThisCubeInBombNoticeZone(CubePrefab cube)
    {
        return (cube.gameObject.transform.position.z < 3f);
    }

    /// <summary>
    /// With onlyStatic true, only cubes that are not flying count; it returns at the first match.
    /// </summary>
    public bool HasCubeInZone(Vector3 pos, Vector3 halfSize, Quaternion orientation, bool onlyStatic)
    {
        int colliders = Physics.OverlapBoxNonAlloc(pos, halfSize, _collidersBuffer, orientation);

        if (colliders <= 0)
        {
            return false;
        }

        for (int i = 0; i < colliders; i++)
        {
            if (_collidersBuffer[i].TryGetComponent(out CubePrefab cube))
            {
                if (onlyStatic == false || cube.flying == false)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Reports to the level controller whether any non-flying cube lies in the bomb notice area,
    /// queried without rotation. A level without that area only logs and reports nothing.
    /// </summary>
    void CheckBombNotification()
    {
        if (this.bombNoticeArea == null)
        {
            Debug.Log("level " + this.gameObject.name + " has no bomb notice zone");
            return;
        }
        
        var pos = this.bombNoticeArea.gameObject.transform.position + this.bombNoticeArea.center;
        var halfSize = this.bombNoticeArea.size/2f;
        var orientation = Quaternion.identity;

        var hasBlocks = HasCubeInZone(pos, halfSize, orientation, true);

        levelController.OnBombNotice(hasBlocks);
    }

    /// <summary>
    /// Tests pairs of targetable cubes and passes each pair with the same number that is touching
    /// to the controller, if one is set.
    /// </summary>
    void CheckTouchingCubes()
    {
        for (int i = cubes.Count - 1; i >= 0; i--)
        {
            for (int j = cubes.Count - 1; j >= 0; j--)
            {
                if (cubes[i].CanBeTarget() && cubes[j].CanBeTarget())
                {
                    if (IsSameAndTouching(cubes[i], cubes[j]))
                    {
                        levelController?.CollapseCubes(cubes[i], cubes[j]);
                    }
                }
            }
        }
    }

    /// <summary>
    /// The number check comes first, so the touching test runs only for cubes with equal numbers.
    /// </summary>
    bool IsSameAndTouching(CubePrefab a, CubePrefab b)
    {
        if (a == null) return false;
        if (b == null) return false;
        if (a.number != b.number) return false;

        return CollisionDetection.IsTouching(a.gameObject, b.gameObject);
    }

    /// <summary>
    /// Returns the closest targetable cube with the given number, or null when none is within 1000
    /// units, because the distance must be below that starting value.
    /// </summary>
    public CubePrefab GetNearestCubeByNumber(Vector3 pos, int number)
    {
        CubePrefab result = null;
        float delta = 1000f;

        foreach (CubePrefab cube in cubes)
        {
            if (cube == null) continue;
            if (!cube.CanBeTarget()) continue;
            if (cube.number != number) continue;

            float dist = (cube.gameObject.transform.position - pos).magnitude;
            if (dist < delta)
            {
                result = cube;
                delta = dist;
            }
        }

        return result;
    }

    /// <summary>
    /// Rebuilds the level from saved data. Existing cubes are re-enabled, reskinned, given physics
    /// and then all destroyed. One cube is created per saved entry, with its local position, world
    /// rotation and linear and angular velocity; FreezeCube is called on it with 0.1.
    /// </summary>
    public void LoadLevel(LevelData data)
    {
        EnableCubes();
        ProcessCubesSkins();

        ToggleCubePhysics(true, false);
        ClearCubes(true);

        foreach (CubeData cubeData in data.cubes)
        {
            // A saved number with no template in the current cube set is skipped.
            var template = levelConfig.cubeSet.GetCubeByNumber(cubeData.number);
            if (template == null) continue;
            GameObject go = GameObject.Instantiate(template.gameObject, this.gameObject.transform);

            go.transform.localPosition = new Vector3(cubeData.x, cubeData.y, cubeData.z);
            go.transform.rotation = new Quaternion(cubeData.qX, cubeData.qY, cubeData.qZ, cubeData.qW);

            var rb = go.GetComponent<Rigidbody>();
            if (rb != null)
            {
                rb.velocity = new Vector3(cubeData.vx, cubeData.vy, cubeData.vz);
                rb.angularVelocity = new Vector3(cubeData.rx, cubeData.ry, cubeData.rz);
            }

            var cube = go.GetComponent<CubePrefab>();
            cube.levelController = this.levelController;
            cube.FreezeCube(0.1f);

            this.cubes.Add(cube);
        }
    }

    /// <summary>
    /// Tilts the floor to 45 degrees about z, swings it to -45, settles back with an overshoot,
    /// pauses 0.3 s, then repeats the moves mirrored: 2.5 s in all, while cubes are marked
    /// shuffling for 3.5 s. Does nothing without a floor.
    /// </summary>
    public void RotateFloor()
    {
        if (this.floor == null) return;

        MarkCubesForShuffling(3.5f);

        // Passing true completes any running floor tween before killing it, so the new sequence
        // starts from that tween's end rotation.
        this.floor.transform.DOKill(true);
        var seq = DG.Tweening.DOTween.Sequence();
        seq.Append(this.floor.transform.DOLocalRotate(new Vector3(0f, 0f, 45f), 0.6f));
        seq.Append(this.floor.transform.DOLocalRotate(new Vector3(0f, 0f, -45f), 0.2f));
        seq.Append(this.floor.transform.DOLocalRotate(new Vector3(0f, 0f, 0f), 0.3f).SetEase(Ease.OutBack));

        seq.AppendInterval(0.3f);

        seq.Append(this.floor.transform.DOLocalRotate(new Vector3(0f, 0f, -45f), 0.6f));
        seq.Append(this.floor.transform.DOLocalRotate(new Vector3(0f, 0f, 45f), 0.2f));
        seq.Append(this.floor.transform.DOLocalRotate(new Vector3(0f, 0f, 0f), 0.3f).SetEase(Ease.OutBack));

        seq.onComplete = OnRotateComplete;
        seq.PlayForward();
    }

    void OnRotateComplete()
    {
        Debug.Log("OnRotateComplete");
    }

    void MarkCubesForShuffling(float time)
    {
        foreach (var cube in this.cubes)
        {
            if(cube != null)
            {
                cube.StartShuffling(time);
            }
        }
    }

    /// <summary>
    /// Pushes each idle cube up with a force of 700 times its mass, so the velocity change is the
    /// same for every mass, and adds a fixed torque. Moving cubes and cubes without a Rigidbody are
    /// skipped.
    /// </summary>
    public void ShuffleBlocks()
    {
        MarkCubesForShuffling(2f);

        foreach (var cube in this.cubes)
        {
            if (cube == null) continue;
            if (cube.rb == null) continue;
            if (cube.moving) continue;


            Vector3 upForce = new Vector3(0f, 700f, 0f) * cube.rb.mass;
            Vector3 torque = new Vector3(180f, 180f, 180f);

            cube.rb.AddForce(upForce);
            cube.rb.AddTorque(torque);
        }
    }

    /// <summary>
    /// Tilts the floor 30 degrees about x and z through four corner poses of 0.5 s each, then
    /// levels it in 0.3 s: 2.3 s in all, inside the 3 s shuffling mark.
    /// </summary>
    public void ShuffleTwoAngles()
    {
        MarkCubesForShuffling(3f);

        float delta = 30f;
        float time = 0.5f;
        float time2 = 0.5f;

        this.floor.transform.DOKill(true);
        var seq = DG.Tweening.DOTween.Sequence();
        seq.Append(this.floor.transform.DOLocalRotate(new Vector3(delta, 0f, delta), time));
        seq.Append(this.floor.transform.DOLocalRotate(new Vector3(-delta, 0f, -delta), time2));
        seq.Append(this.floor.transform.DOLocalRotate(new Vector3(delta, 0f, -delta), time));
        seq.Append(this.floor.transform.DOLocalRotate(new Vector3(-delta, 0f, delta), time2));
        seq.Append(this.floor.transform.DOLocalRotate(new Vector3(0f, 0f, 0f), 0.3f));

        seq.onComplete = OnShuffleTwoAnglesComplete;
        seq.PlayForward();
    }

    void OnShuffleTwoAnglesComplete()
    {
        Debug.Log("OnShuffleForAnglesComplete");
    }


    /// <summary>
    /// Runs the four-pose tilt, levels the floor, runs the poses again in another order and levels
    /// again: 4.6 s in all, against a 6 s shuffling mark.
    /// </summary>
    public void ShuffleFourAngles()
    {
        MarkCubesForShuffling(6f);

        float delta = 30f;
        float time = 0.5f;
        float time2 = 0.5f;

        this.floor.transform.DOKill(true);
        var seq = DG.Tweening.DOTween.Sequence();
        seq.Append(this.floor.transform.DOLocalRotate(new Vector3(delta, 0f, delta), time));
        seq.Append(this.floor.transform.DOLocalRotate(new Vector3(-delta, 0f, -delta), time2));
        seq.Append(this.floor.transform.DOLocalRotate(new Vector3(delta, 0f, -delta), time));
        seq.Append(this.floor.transform.DOLocalRotate(new Vector3(-delta, 0f, delta), time2));

        seq.Append(this.floor.transform.DOLocalRotate(new Vector3(0f, 0f, 0f), 0.3f));

        seq.Append(this.floor.transform.DOLocalRotate(new Vector3(-delta, 0f, -delta), time2));
        seq.Append(this.floor.transform.DOLocalRotate(new Vector3(delta, 0f, delta), time));
        seq.Append(this.floor.transform.DOLocalRotate(new Vector3(-delta, 0f, delta), time2));
        seq.Append(this.floor.transform.DOLocalRotate(new Vector3(delta, 0f, -delta), time));
        seq.Append(this.floor.transform.DOLocalRotate(new Vector3(0f, 0f, 0f), 0.3f));

        seq.onComplete = OnShuffleFourAnglesComplete;
        seq.PlayForward();
    }

    void OnShuffleFourAnglesComplete()
    {
        Debug.Log("OnShuffleForAnglesComplete");
    }

    /// <summary>
    /// Does nothing when no shake blocker is assigned; the same holds for DisableShakeBlocker.
    /// </summary>
    public void EnableShakeBlocker()
    {
        if(this.shakeBlocker == null)
        {
            return;
        }

        this.shakeBlocker.SetActive(true);
    }

    public void DisableShakeBlocker()
    {
        if (this.shakeBlocker == null)
        {
            return;
        }

        this.shakeBlocker.SetActive(false);
    }

    /// <summary>
    /// Draws the bomb notice box as a red wire cube at its position plus centre, unrotated,
    /// matching the box queried in CheckBombNotification.
    /// </summary>
    private void DrawBombNoticeZone()
    {
        if (this.bombNoticeArea == null) return;

        Gizmos.color = Color.red;
        Gizmos.DrawWireCube(this.bombNoticeArea.gameObject.transform.position + this.bombNoticeArea.center, this.bombNoticeArea.size);

    }
}
