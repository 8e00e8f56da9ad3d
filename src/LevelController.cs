/*
 * Runs a single play session of a cube-merging board game. StartLevel resets per-level state and
 * builds the board, which either flies in and plays a start animation or restores a saved layout
 * before the first player cube appears. The player moves a cube sideways and fires it; the next
 * cube is scheduled through TimeUtils. Merges, dynamite, jokers, ad cubes and coins add to score
 * through the score setter, which raises score, progress and high-score events. A cube reaching
 * the lose zone, or a cheat call, ends the level through ShowLevelFinish. Ad timing, revives,
 * pausing, saving and timed shuffles that block firing hang off shared GameController events.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;

public class LevelController : MonoBehaviour
{
    [HideInInspector]
    public UnityEvent levelCompleted = new UnityEvent();
    [HideInInspector]
    public UnityEvent levelFailed = new UnityEvent();
    [HideInInspector]
    public int levelTargetScore = 20;
    /// <summary>
    /// Minimum number of unscaled seconds after lastAdTime before an ad cube may be offered.
    /// </summary>
    float adDelay = 32;
    /// <summary>
    /// Shots since the last ad (shotsSinceAd) that must be reached, together with adDelay, before
    /// CreateNextCube spawns the ad cube.
    /// </summary>
    int shotsTillAd = 16;
    Dictionary<int, bool> reportDictionary = new Dictionary<int, bool>();
    /// <summary>
    /// Records which cube numbers have already triggered a shuffle; it is cleared on each
    /// StartLevel, so each number shuffles at most once per level.
    /// </summary>
    Dictionary<int, bool> shuffleDictionary = new Dictionary<int, bool>();

    /// <summary>
    /// Becomes true on the first score that beats the stored high score this level. After that, the
    /// setter raises highScoreChanged instead of newHighscore, and ShowLevelFinish writes the score
    /// as the new record.
    /// </summary>
    bool gotHighScore = false;

    int _score = 0;
    /// <summary>
    /// Текущие вначения очков за игру
    /// </summary>
    public int score
    {
        get => _score;
        // Every assignment, including `score += n` elsewhere, runs the events below. Example with
        // a stored high score of 100: 90 to 110 raises newHighscore and sets gotHighScore; a later
        // 130 raises highScoreChanged. The stored value itself is only written by SetHighScore.
        set
        {
            _score = value;
            GameController.instance.events.scoreChanged.Invoke(value);
            float progress = (float)_score / levelTargetScore;
            GameController.instance.events.levelProgressChanged.Invoke(progress);

            // On level 0 of the very first game start with no stored record, high-score events are
            // suppressed entirely.
            if (GameController.instance.gameData.level == 0 && GameController.instance.gameData.gameStarts == 1 && GetHighScore() == 0)
            {
                return;
            }

            if (_score != 0 && !gotHighScore)
            {
                if (_score > GetHighScore())
                {
                    gotHighScore = true;
                    GameController.instance.events.newHighscore.Invoke(_score); //Пришел новый рекорд
                }
            }
            else
            {
                if (_score > GetHighScore())
                {
                    GameController.instance.events.highScoreChanged.Invoke(_score);
                }
            }
        }
    }
    /// <summary>
    /// Тукущее количество сделанных выстрелов
    /// </summary>
    int fireNumber
    {
        get
        {
            // The shot count lives in gameData so it persists with the game data; with no gameData
            // it reads as 0 and writes are dropped.
            if (GameController.instance.gameData != null)
                return GameController.instance.gameData.fireNumber;
            return 0;
        }
        set
        {
            if (GameController.instance.gameData != null)
                GameController.instance.gameData.fireNumber = value;
        }
    }

    GameObject levelGO;
    public LevelPrefab levelPrefab;
    LevelConfig levelConfig;

    GameObject cubeGO;
    CubePrefab cube;

    GameObject aimingPrefab;
    Vector3 aimingScale;
    Vector3 aimingScaleLocal;

    bool cubeCycling = false;
    bool cubeFired = false;

    int firedBombs = 0;
    int firedHearts = 0;
    int lastDynamiteSpawn = 0;
    int lastJokerSpawn = 0;

    int adRevives = 0;
    bool isFailed;
    bool isCompleted;

    int levelIndex;
    float levelStartTime;

    [HideInInspector]
    public bool startAnimationPlaying;

    Vector3 defaultCubePos;
    int cubeLastNumber = 0;

    /// <summary>
    /// Initialised and reset but never read in this class.
    /// </summary>
    bool flagMakeBomb;
    bool flagMakeHeart;

    [HideInInspector]
    public int savedCubeNumber = 0;

    float lastAdTime;
    int shotsSinceAd;

    GameObject oldLevel;
    LevelPrefab oldLevelPrefab;
    /// <summary>
    /// True while the previous board flies away. OnCubeInLoseZone does not fail the level during
    /// this, so cubes falling off the departing board are ignored.
    /// </summary>
    bool levelTransition = false;

    /// <summary>
    /// Cube that triggered the lose zone, kept so OnReviveGame can remove it.
    /// </summary>
    CubePrefab loseCube;

    [HideInInspector]
    public bool fireDisabled = false;

    void Start()
    {
        // These listeners link outside flows back in: an ad finishing resets the ad timer, a
        // revive restores play, and a restart is forwarded as levelFailed.
        GameController.instance.events.restartGame.AddListener(OnRestartGame);
        GameController.instance.events.adFinished.AddListener(OnAdFinished);
        GameController.instance.events.reviveGame.AddListener(OnReviveGame);
    }

    void Update()
    {

    }

    void CompleteLevel()
    {
        // Guard so a repeated completion cannot show the finish screen twice.
        if (isCompleted)
        {
            return;
        }
        isCompleted = true;
        ShowLevelFinish();
    }

    public void StartLevel(LevelConfig config, int gameStarts, int levIndex, bool instant = false)
    {
        levelConfig = config;
        levelTargetScore = 5000;
        // Assigned through the property, so the reset also raises scoreChanged and a progress of
        // 0.
        score = 0;
        cubeLastNumber = 0;
        gotHighScore = false;
        isFailed = false;
        isCompleted = false;
        flagMakeBomb = false;
        flagMakeHeart = false;
        adRevives = 0;
        firedBombs = 0;
        firedHearts = 0;
        levelIndex = levIndex;
        levelStartTime = Time.time;
        ClearReportDictionary();
        ClearShuffleDictionary();

        // A new aiming object is created per level; ClearLevel destroys the previous one.
        aimingPrefab = GameObject.Instantiate(MainConfig.instance.aimingPrefab);
        aimingScale = aimingPrefab.transform.localScale;
        aimingPrefab.SetActive(false);

        CreateLevel(config, instant);
        shotsSinceAd = 0;
        if (gameStarts < 2 && levelIndex == 1)
        {
            // With adDelay 32, IsAdReady stays false until unscaledTime reaches 162 (130 + 32),
            // rather than 32 seconds after this level started.
            lastAdTime = 130f; //Чтобы реклама не вывалилась на первом же выстреле
        }
        else
        {
            lastAdTime = Time.unscaledTime;
        }

        RenderSettings.skybox = config.env.skybox;

        GameController.instance.events.showHint.Invoke(true);
        // The level-start report is raised as a flag for GameController to pick up, not sent from
        // here.
        GameController.instance.needSendLevelStart = true;
    }

    void OnStartAnimationFinished()
    {
        startAnimationPlaying = false;
        // The player cube only appears once the board is fully laid out, whether after the
        // animation or straight after a save load.
        CreateCube();
    }

    void CreateLevel(LevelConfig config, bool instant)
    {
        startAnimationPlaying = true;
        // In movie mode a level save is ignored and the level always starts fresh.
        bool hasLevelSave = SaveController.instance.HasLevelSave() && !GameController.movieMode;

        Vector3 targetPos = Vector3.zero;
        if (!instant)
        {
            targetPos = new Vector3(0, 0, 15);
        }

        //Работа с полем уровня
        levelPrefab = Instantiate(config.board);
        levelGO = levelPrefab.gameObject;
        levelGO.transform.position = targetPos;
        if (!instant)
        {
            // When not instant, the board starts 15 units away and flies to z = 0; board cubes are
            // spawned only after the flight ends, unless a saved level brings its own.
            levelGO.transform.DOMoveZ(0f, 1f).OnComplete(hasLevelSave ? null : (TweenCallback)OnLevelFlyToStart);
        }
        levelPrefab.SetLevelConfig(config);
        levelPrefab.SetLevelController(this);
        if (!instant)
        {
            // Cubes stay disabled and without physics during the flight; OnLevelFlyToStart
            // re-enables physics after spawning the config cubes.
            levelPrefab.ToggleCubePhysics(false);
            levelPrefab.DisableCubes();
        }
        lastDynamiteSpawn = 0;
        lastJokerSpawn = 0;

        // A saved level restores its own cubes, so it skips the config cubes and start animation and
        // creates the player cube at once; a fresh start resets the shot count.
        if (hasLevelSave)
        {
            SaveController.instance.LoadLevel();
            // Skips the start animation, but still clears startAnimationPlaying and creates the
            // player cube.
            OnStartAnimationFinished();
        }
        else
        {
            if (instant)
            {
                // An instant start has no flight tween, so the fly-in callback is called directly.
                OnLevelFlyToStart();
            }
            fireNumber = 0;
        }

    }

    public void LoadLevel(LevelData levelData)
    {
        // Going through the setter restores the saved score and raises its events. If the saved
        // score beats the stored record, the record is raised and saved immediately.
        score = levelData.levelScore;
        if(score > GameController.instance.gameData.highScore)
        {
            GameController.instance.gameData.highScore = score;
            SaveController.instance.Save(GameController.instance.gameData);
        }
        // Consumed by the next CreateCube without a template, so the cube held before saving comes
        // back as the player cube.
        savedCubeNumber = levelData.savedCubeNumber;
        levelPrefab.LoadLevel(levelData);
    }

    void OnLevelFlyToStart()
    {
        // Spawns the board cubes, turns physics back on and starts the start animation; its
        // callback OnStartAnimationFinished creates the player cube.
        levelPrefab.CreateCubesFromLevelConfig();
        levelPrefab.ToggleCubePhysics(true);
        //Запускаем поднятие и спуск верхних кубов
        levelPrefab.PlayStartAnimation(OnStartAnimationFinished);
    }

    void CreateCube(CubePrefab template = null)
    {
        // Empties the firing area before placing the new cube there.
        levelPrefab.ClearCubesInFireZone();

        CubePrefab prefab;
        // Priority: an explicit template (dynamite, joker, ad cube), then a saved cube number used
        // once, then a random cube. A saved number missing from the cube set falls back to random.
        if (template != null)
        {
            prefab = template;
        }
        else if (savedCubeNumber != 0)
        {
            prefab = levelConfig.cubeSet.GetCubeByNumber(savedCubeNumber);
            savedCubeNumber = 0;
            if (prefab == null)
            { 
                prefab = GetRandomCube();
            }
        }
        else
        {
            prefab = GetRandomCube();
        }
        
        cubeGO = GameObject.Instantiate(prefab.gameObject, levelGO.transform);
        
        // The spawn point is the midpoint of point1 and point2, lifted in y and z by how much the
        // cube's scale exceeds 1. A scale of 1 adds nothing; 1.2 adds 0.2 to each.
        defaultCubePos = (levelPrefab.point1.position + levelPrefab.point2.position) / 2;
        defaultCubePos.y += cubeGO.transform.localScale.x - 1;
        defaultCubePos.z += cubeGO.transform.localScale.z - 1;
        
        cubeGO.transform.position = defaultCubePos;

        cube = cubeGO.GetComponent<CubePrefab>();

        cubeLastNumber = cube.number;
        levelPrefab.AddCube(cube);
        cube.rb.useGravity = false;
        cube.moving = true;

        // Tested before the increment below, so the cubes created at counts 0, 3, 6 and so on are
        // lucky; lucky cubes produced by merges jump towards a matching cube.
        if(fireNumber % 3 == 0)
        {
            cube.isLucky = true;
        }

        cubeFired = false;
        //Начинаем циклическое движение
        cubeCycling = true;

        Vector3 oldScale = cubeGO.transform.localScale;
        // Pops in from 0.1 to the prefab scale over 0.4 s; FireCube completes this tween if the
        // player fires early.
        cubeGO.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
        cubeGO.transform.DOScale(oldScale, 0.4f).SetEase(Ease.OutBounce);

        EnableAiming();
        // Counted when the cube is created, not when it is fired.
        fireNumber++;
    }

    public CubePrefab GetRandomCube()
    {
        // For the first five cubes (counts 0 to 4) the number is picked from those already on the
        // board; later ones come from the cube set using the count and the previous cube's number.
        if (fireNumber < 5)
        {
            List<int> levelCubeNumbers = levelPrefab.GetCubeNumbers();
            return levelConfig.cubeSet.GetCubeFromNumberList(fireNumber, levelCubeNumbers);
        }
            
        return levelConfig.cubeSet.GetCubePrefab(fireNumber, cubeLastNumber);
    }

    public bool IsReadyToCreateSpecialCube()
    {
        return true;
    }

    void ClearCube()
    {
        if (cubeGO != null)
        {
            // A fired cube is left alone, as it still belongs to the board.
            if (cube != null && cube.flying)
                return;

            levelPrefab.RemoveCube(cube);

            cube = null;
            cubeGO = null;
        }
    }

    /// <summary>
    /// Создать бомбу
    /// </summary>
    public void CreateBomb()
    {
        if (fireDisabled)
        {
            return;
        }

        if(cube != null)
        {
            // Remembered so that, after the dynamite is fired, the next regular cube reissues the
            // number it replaced.
            savedCubeNumber = cube.number;
        }

        ClearCube();
        // Cancels a next-cube timer still pending from the last shot, so it does not spawn a
        // second cube over the dynamite.
        TimeUtils.instance.StopCallLater(CreateNextCube);
        CreateCube(MainConfig.instance.dynamite);
    }

    /// <summary>
    /// Создать сердечко
    /// </summary>
    public void CreateHeart()
    {
        if (fireDisabled)
        {
            return;
        }

        if (cube != null)
        {
            // Same hand-off as CreateBomb: the replaced cube's number returns on the next regular
            // cube.
            savedCubeNumber = cube.number;
        }

        ClearCube();
        TimeUtils.instance.StopCallLater(CreateNextCube);
        CreateCube(MainConfig.instance.joker);
    }

    bool IsAdReady()
    {
        // Uses unscaled time, so time scale changes do not delay or speed up the ad cooldown.
        if (Time.unscaledTime < lastAdTime + adDelay)
        {
            return false;
        }

        return true;
    }

    void OnAdFinished(string adId, bool result)
    {
        // Raised by CreateAdEffect's interstitial callback and by other ad flows, whether or not
        // the ad succeeded; both ad counters restart.
        lastAdTime = Time.unscaledTime;
        shotsSinceAd = 0;
    }

    public void ClearLevel(bool immidiate = false)
    {
        levelConfig = null;

        if (aimingPrefab != null)
        {
            Destroy(aimingPrefab);
            aimingPrefab = null;
        }
        
        if(levelPrefab != null)
        {
            // Animated clear: the old board slides to z = -25 over 1 s with physics off and is
            // destroyed in OnOldLevelFlyAway. It is kept in oldLevel/oldLevelPrefab so a new level
            // can take over levelGO at once.
            if (!immidiate)
            {
                //Предыдущий уровень улетает назад
                oldLevelPrefab = levelPrefab;
                oldLevelPrefab.gameObject.transform.DOMoveZ(-25f, 1f).OnComplete(OnOldLevelFlyAway);
                levelTransition = true;

                oldLevelPrefab.ToggleCubePhysics(false);
                oldLevel = levelGO;

            }
            else
            {
                levelTransition = false;
                levelPrefab.Clear();
                Destroy(levelGO);
            }

            levelGO = null;
            levelPrefab = null;
        }

        // Removes the unfired player cube and cancels any pending next-cube timer.
        StopFlyingCube();
    }

    void OnOldLevelFlyAway()
    {
        levelTransition = false;
        oldLevelPrefab.Clear();
        Destroy(oldLevel);
    }

    /// <summary>
    /// Выстрелить игровым кубом
    /// </summary>
    public void ProcessInputFire()
    {
        if (fireDisabled)
        {
            return;
        }
        FireCube();
    }

    /// <summary>
    /// Задает смещение для движущегося по оси X куба
    /// </summary>
    /// <param name="delta">Смещение</param>
    public void ProcessInputMove(Vector2 delta)
    {
        if (cubeGO == null)
            return;
        if (cube == null)
            return;

        if (isFailed || isCompleted)
        {
            return;
        }

        if (cubeFired)
            return;

        Vector3 newPos = cubeGO.transform.position;
        // Input delta is scaled down by 60, so a drag of 120 moves the cube 2 units along X.
        newPos.x += delta.x / 60;

        float minX = levelPrefab.point1.position.x;
        minX -= (cube.defaultScale.x - 1);
        float maxX = levelPrefab.point2.position.x;
        maxX += (cube.defaultScale.x - 1);
                
        if(newPos.x > minX)
        {
            newPos.x = minX;
        }

        if (newPos.x < maxX)
        {
            newPos.x = maxX;
        }

        cubeGO.transform.position = newPos;
    }

    void EnableAiming()
    {
        // Only reattaches when not already under this cube, so repeated calls do not reset the
        // aiming transform.
        if (aimingPrefab != null && aimingPrefab.transform.parent != cubeGO.transform)
        {
            aimingPrefab.transform.parent = cubeGO.transform;
            aimingPrefab.transform.localPosition = new Vector3(0, 0, 0);
            aimingPrefab.transform.localScale = aimingScale;
            aimingPrefab.transform.rotation = Quaternion.identity;
            aimingPrefab.SetActive(true);
        }
    }

    void FireCube()
    {
        // Fire checks run in order: already fired, level over, no cube, cube being cleared; any of
        // these makes the tap a no-op.
        if (cubeFired)
            return;

        if (isFailed || isCompleted)
        {
            return;
        }

        if (cube == null)
            return;

        if (cube.clearing)
            return;

        // Finishes the pop-in scale tween at once, so the cube flies at full size.
        cubeGO.transform.DOComplete();
        //Прекращаем циклическое движение
        cubeCycling = false;

        cubeFired = true;
        cube.moving = false;
        cube.flying = true;
        cube.levelController = this;
        cube.OnFire();
        ApplyForceToCube();

        // Restarts the half-second timer that creates the next cube, dropping any earlier pending
        // one.
        TimeUtils.instance.StopCallLater(CreateNextCube);
        TimeUtils.instance.CallLater(CreateNextCube, 0.5f);

        TapticsManagerCustom.Medium();

        GameController.instance.events.showHint.Invoke(false);

        PlayFireShot(cube);
        DisableAiming();

        if (cube is JokerPrefab)
        {
            GameController.instance.events.itemUsed.Invoke((int)ItemType.IN_GAME_HEART);
            firedHearts++;
        }
        else if (cube is DynamitePrefab)
        {
            GameController.instance.events.itemUsed.Invoke((int)ItemType.IN_GAME_BOMB);
            firedBombs++;
        }

        // Clearing the reference blocks further fires and moves until CreateCube provides the next
        // cube; the fired cube lives on in the board's list.
        cube = null;

        shotsSinceAd++;
    }

    void DisableAiming()
    {
        if (aimingPrefab != null)
        {
            aimingPrefab.transform.parent = levelGO.transform;
            aimingPrefab.SetActive(false);
        }
    }

    void PlayFireShot(CubePrefab c)
    {
        if (c is JokerPrefab)
        {
            GameController.instance.events.playSound.Invoke("SOUND_HEART_SHOT");
            return;
        }
        if (c is DynamitePrefab)
        {
            GameController.instance.events.playSound.Invoke("SOUND_BOMB_SHOT");
            return;
        }
        GameController.instance.events.playSound.Invoke("SOUND_CUBE_SHOT");
    }

    void ApplyForceToCube()
    {
        // Stops remaining tweens so they do not fight the physics push.
        cubeGO.transform.DOKill();
        // The push scales with mass, so every cube gets the same launch speed. With mass 2 and
        // fireForceRotation 50 the force is (0, -100, 2000).
        cube.rb.AddForce(new Vector3(0, -levelConfig.fireForceRotation, 1000) * cube.rb.mass);
    }

    void CreateNextCube()
    {
        if (fireDisabled)
        {
            return;
        }
        // The ad cube replaces a regular cube only when at least 32 s have passed since lastAdTime
        // and at least 16 shots were fired since the last ad; otherwise CreateCube picks the cube
        // itself.
        CreateCube(IsAdReady() && shotsSinceAd >= shotsTillAd ? MainConfig.instance.adCube : null);
    }

    /// <summary>
    /// Убирает переданные кубы и создает на их месте новый с числом в два раза больше
    /// </summary>
    public void CollapseCubes(CubePrefab cube1, CubePrefab cube2)
    {
        if (isFailed)
        {
            return;
        }

        // Cubes whose GameObject is already inactive are skipped, so an inactive pair yields no
        // score or new cube.
        if (!cube1.gameObject.activeSelf)
            return;

        if (!cube2.gameObject.activeSelf)
            return;

        int cubeNumber = cube1.number;

        var newPos = (cube1.gameObject.transform.position + cube2.gameObject.transform.position) / 2;

        TapticsManagerCustom.Heavy();

        // Merging two 32 cubes scores 64, spawns a 64 cube at their midpoint, and makes it lucky
        // if either source cube was lucky.
        score += cubeNumber * 2;
        GameController.instance.events.scoreFly.Invoke(cubeNumber * 2, newPos);
        PlayMergeSound(cubeNumber);

        // Above 262144 no new cube is spawned, though the score and collapse event still apply.
        if (cubeNumber * 2 <= 262144)
        {
            AddJumpingCubeByNumber(cubeNumber * 2, newPos, cube1.isLucky || cube2.isLucky);
        }
        GameController.instance.events.cubeCollapsed.Invoke(cubeNumber * 2);

        cube1.Clear();
        cube2.Clear();
    }

    void ClearReportDictionary()
    {
        reportDictionary.Clear();
    }

    bool NeedToReportLevelProgress(int cubeNumber)
    {
        if (cubeNumber < 128)
            return false;

        if (!reportDictionary.ContainsKey(cubeNumber))
        {
            reportDictionary.Add(cubeNumber, true);
            return true;
        }
        else
        {
            return false;
        }
    }

    void PlayMergeSound(int number)
    {
        // The sound name is the merged cubes' number appended to a fixed prefix, e.g. 64 gives
        // "SOUND_CUBE_MERGE64".
        string soundName = "SOUND_CUBE_MERGE" + number.ToString();
        GameController.instance.events.playSound.Invoke(soundName);
    }

    /// <summary>
    /// Добавляет на уровень прыгающий куб нужного номера, он падает и корректно начинает взаимодействовать с остальными кубами
    /// </summary>
    void AddJumpingCubeByNumber(int number, Vector3 newPos, bool isLucky = false)
    {
        CubePrefab cubeTemplate = levelConfig.cubeSet.GetCubeByNumber(number);
        if (cubeTemplate != null)
        {
            var go = GameObject.Instantiate(cubeTemplate.gameObject, levelGO.transform);
            CubePrefab cube = go.GetComponent<CubePrefab>();
            cube.isLucky = isLucky;
            cube.levelController = this;
            // The new cube is wired to this controller and starts its invulnerability before being
            // placed and pushed.
            cube.StartInvulnerability();

            go.transform.position = newPos;

            Rigidbody rb = go.GetComponent<Rigidbody>();
            if (rb != null)
            {
                // The default hop is mass-scaled: random sideways up to ±30, upward 400 and
                // forward 60 to 120, plus a random spin of up to ±30 on each axis.
                Vector3 force = new Vector3(Random.Range(-30f, 30f), 400, Random.Range(60f, 120f)) * rb.mass;
                Vector3 torque = new Vector3(Random.Range(-30f, 30f), Random.Range(-30f, 30f), Random.Range(-30f, 30f));

                if (isLucky)
                {
                    // A lucky cube aims at the nearest board cube with the same number, so it
                    // tends to land on its next merge partner.
                    CubePrefab toCube = levelPrefab.GetNearestCubeByNumber(newPos, cube.number);
                    if (toCube != null && toCube != cube)
                    {
                        force = GetJumpForceToTarget(cube, toCube);
                    }
                }
                rb.AddForce(force);
                rb.AddTorque(torque);
            }
            
            levelPrefab.AddCube(cube);

            if (cube.createEffect1 != null)
            {
                // The particle name is built from PoolController.PovToIndex for the cube's number
                // and must exist in the pool.
                string particleName = "blast_" + PoolController.PovToIndex[cube.number].ToString();
                var effect = PoolController.ObjectPool[particleName].Spawn(Vector3.zero);
                effect.GetComponent<CubeEffectPoolController>().target = go.transform;
            }

            if (cube.createEffect2 != null)
            {
                string particleName = "confetti_" + PoolController.PovToIndex[cube.number].ToString();
                var effect = PoolController.ObjectPool[particleName].Spawn(Vector3.zero);
                effect.GetComponent<CubeEffectPoolController>().target = go.transform;
            }
            

            // A pulse (0.3 s wait, grow to 1.35 over 0.2 s, shrink back over 0.2 s) is skipped for
            // cubes in the bomb notice zone or being cleared. It is stored on the cube as
            // scaleSequence.
            if (!levelPrefab.IsThisCubeInBombNoticeZone(cube) && !cube.clearing)
            {
                float startScale = cube.transform.localScale.x;
                Sequence sequence = DOTween.Sequence();
                sequence.PrependInterval(0.3f);
                sequence.Append(cube.transform.DOScale(1.35f, 0.2f).SetEase(Ease.InCirc));
                sequence.Append(cube.transform.DOScale(startScale, 0.2f).SetEase(Ease.InCirc));

                cube.scaleSequence = sequence;
            }
        }
        else
        {
            Debug.Log("AddCube can't find cube by number " + number.ToString());
        }
    }

    Vector3 GetJumpForceToTarget(CubePrefab fromCube, CubePrefab toCube)
    {
        Vector3 fromPos = fromCube.gameObject.transform.position;
        Vector3 toPos = toCube.gameObject.transform.position;

        Vector3 direction = toPos - fromPos;

        // Horizontal offset is multiplied by 30 and vertical force fixed at 400, without the mass
        // scaling of the default hop. A target 0.5 right and 1 ahead gives (15, 400, 30).
        direction.x *= 30;
        direction.z *= 30;
        direction.y = 400;
        
        return direction;
    }

    /// <summary>
    /// Один из кубов улетел в зону смерти
    /// </summary>
    public void OnCubeInLoseZone(CubePrefab cube)
    {
        loseCube = cube;
        // Stored before the transition check, so OnReviveGame can still remove it later.
        if (!levelTransition) //Если только не находимся в процессе перехода между уровнями, в этом случае уровень не фейлим
        {
            FailLevel();
        }
    }

    void FailLevel()
    {
        // Guard so repeated lose-zone hits show the finish screen only once until a revive clears
        // isFailed.
        if (isFailed)
        {
            return;
        }

        isFailed = true;
        ShowLevelFinish();
    }
    
    int GetHighScore()
    {
        return GameController.instance.gameData.highScore;
    }

    void SetHighScore(int value)
    {
        GameController.instance.gameData.highScore = value;
        SaveController.instance.Save(GameController.instance.gameData);
    }

    void ShowLevelFinish()
    {
        // Serves both fail and completion. The record is written when none exists yet or this
        // level beat it; otherwise the stored record is kept.
        if(GetHighScore() == 0)
        {
            SetHighScore(score);
        } else if (gotHighScore)
        {
            SetHighScore(score);
        }

        // The level save is deleted, so a finished level cannot be resumed on the next launch.
        SaveController.instance.DeleteLevelSave();
        GameController.instance.events.showLoseWindow.Invoke(gotHighScore);
        // The effect is parented to the board and placed at (0, 4, -2) in world space.
        UnityEngine.GameObject go = UnityEngine.GameObject.Instantiate(MainConfig.instance.victoryEffect, levelGO.transform);
        go.transform.position = new Vector3(0, 4, -2);
        levelPrefab.ToggleCubePhysics(false);
        StopFlyingCube();
    }

    void StopFlyingCube()
    {
        DisableAiming();
        if (cubeGO != null)
        {
            cubeGO.transform.DOKill();
            Destroy(cubeGO);
        }
        cube = null;
        TimeUtils.instance.StopCallLater(CreateNextCube);
    }

    public void OnRestartGame()
    {
        // A restart is reported to listeners of levelFailed.
        levelFailed.Invoke();
    }

    public void OnManualRestartFromSettings()
    {
        // Stores the record in the same cases as ShowLevelFinish, and also whenever the score is
        // above the stored value.
        if (GetHighScore() == 0)
        {
            SetHighScore(score);
        }
        else if (gotHighScore)
        {
            SetHighScore(score);
        }

        if (score > GetHighScore())
        {
            SetHighScore(score);
        }
    }

    void OnReviveGame()
    {
        isFailed = false;
        // Clearing the death zone and re-enabling physics before spawning a fresh cube lets play
        // resume from the failed board.
        levelPrefab.ClearCubesInDeathZone();
        levelPrefab.ToggleCubePhysics(true);
        levelPrefab.RemoveCube(loseCube);
        CreateCube();
        adRevives++;
    }

    /// <summary>
    /// Взрыв динамита
    /// </summary>
    public void CreateDynamiteExplosion(DynamitePrefab dynamite)
    {
        if (isFailed)
        {
            return;
        }

        var go = Instantiate(MainConfig.instance.dynamiteExplosion);
        Vector3 pos = dynamite.gameObject.transform.position;
        // The blast centre is 0.2 above the dynamite and the visual effect 0.5 above it. Every
        // active cube-tagged collider with a CubePrefab within 0.57 units is cleared, adding its
        // number to the score.
        pos.y += 0.2f;
        var epsPos = pos;
        epsPos.y += 0.3f;
        go.transform.position = epsPos;
        GameController.instance.events.playSound.Invoke("SOUND_BOMB_EXPLOSION");
        float range = 0.57f;
        Collider[] collidersArray = Physics.OverlapSphere(pos, range);
        foreach (var c in collidersArray)
        {
            if (c.gameObject.CompareTag("cube"))
            {
                if (c.gameObject.activeSelf)
                {
                    CubePrefab cube = c.gameObject.GetComponent<CubePrefab>();
                    if (cube != null)
                    {
                        int cubeNumber = cube.number;
                        score += cubeNumber;
                        GameController.instance.events.scoreFly.Invoke(cubeNumber, cube.gameObject.transform.position);
                        cube.Clear();
                    }
                }
            }
        }

        TapticsManagerCustom.Heavy();
        GameController.instance.events.shakeCamera.Invoke();
        dynamite.Clear();
    }


    /// <summary>
    /// Взрыв сердечка
    /// </summary>
    public void CreateJokerEffect(JokerPrefab joker, CubePrefab targetCube)
    {
        if (isFailed)
        {
            return;
        }

        GameObject go = Instantiate(MainConfig.instance.jokerEffect);
        go.transform.position = joker.gameObject.transform.position;
        GameController.instance.events.playSound.Invoke("SOUND_HEART_EXPLOSION");

        // With a target cube of 16, the joker scores 32 and spawns a 32 cube at the target's
        // position, keeping the target's lucky flag; without a target only the effect plays.
        if (targetCube != null)
        {
            int cubeNumber = targetCube.number;

            score += cubeNumber * 2;
            GameController.instance.events.scoreFly.Invoke(cubeNumber * 2, targetCube.gameObject.transform.position);

            if (cubeNumber * 2 <= 262144)
            {
                AddJumpingCubeByNumber(cubeNumber * 2, targetCube.transform.position, targetCube.isLucky);
            }
            GameController.instance.events.cubeCollapsed.Invoke(cubeNumber * 2);

            targetCube.Clear();
        }

        joker.Clear();
    }

    /// <summary>
    /// Взрыв рекламного куба
    /// </summary>
    public void CreateAdEffect(AdCubePrefab adCube)
    {
        Vector3 pos = adCube.gameObject.transform.position;
        GameObject go = Instantiate(MainConfig.instance.adCubeEffect);
        go.transform.position = pos;
        // An ad cube gives 100 points, then up to five coins.
        score += 100;
        GameController.instance.events.scoreFly.Invoke(100, adCube.gameObject.transform.position);
        CreateCoins(5, pos);
        adCube.Clear();
        // The interstitial's result is forwarded through adFinished, which leads to OnAdFinished
        // resetting the ad cooldown and shot counter.
        GameController.instance.events.adStarted.Invoke(GameController.PL_INTER_COIN, true);
        Ads.AdNetwork.ShowInterstitial(GameController.PL_INTER_COIN,
            result => GameController.instance.events.adFinished.Invoke(GameController.PL_INTER_COIN, result));
    }

    void CreateCoins(int count, Vector3 startPos)
    {
        for(int i = 0; i < count; i++)
        {
            // Each attempt casts a 0.4-radius sphere 10 units down (along this object's negative
            // up axis) from a random point in the drop area; misses spawn no coin, so fewer than
            // count coins may appear.
            if (Physics.SphereCast(levelPrefab.GetPointInCoinDropArea(), 0.4f, -1 * transform.up, out RaycastHit hit, 10f))
            {
                Vector3 endPos = hit.point;
                endPos.y += 0.2f;
                CreateCoin(startPos, endPos);
            }
        }
        
    }

    void CreateCoin(Vector3 startPos, Vector3 endPos)
    {
        var go = Instantiate(MainConfig.instance.coin.gameObject, levelGO.transform);
        var coin = go.GetComponent<CoinPrefab>();
        levelPrefab.AddCoin(coin);
        go.transform.position = startPos;
        coin.Jump(endPos);
    }

    public void ClearCoin(CoinPrefab coin)
    {
        Instantiate(MainConfig.instance.coinEffect).transform.position = coin.gameObject.transform.position;
        coin.Clear();
        // Each collected coin adds 10 points.
        score += 10;
        GameController.instance.events.scoreFly.Invoke(10, coin.gameObject.transform.position);
        levelPrefab.ClearCoin(coin);
    }

    public void CheatLose()
    {
        FailLevel();
    }

    public void CheatWin()
    {
        CompleteLevel();
    }

    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            SaveState();
        }
    }

    void OnApplicationQuit()
    {
        SaveState();
    }

    public void SaveState()
    {
        // Nothing is saved after the level ended or during the start animation, so a save never
        // captures a finished or half-built board.
        if (isFailed || isCompleted || startAnimationPlaying)
        {
            return;
        }
        Debug.Log("Saving game");
        if (SaveController.instance != null)
        {
            GameController.instance.SaveGame();
            SaveController.instance.SaveLevel(this);
        }
    }

    /// <summary>
    /// Ставит или выходит из паузы
    /// </summary>
    public void Pause(bool value)
    {
        if(levelPrefab != null)
        {
            // The second argument is passed through to the board's physics toggle; timers are
            // paused through TimeUtils alongside it.
            levelPrefab.ToggleCubePhysics(!value, true);
        }
        TimeUtils.instance.Pause(value);
    }

    /// <summary>
    /// Умное перемешивание блоков в зависимости от текущего числа на кубе
    /// </summary>
    public void SmartShuffleBlocks(int cubeNumber)
    {
        // Fires once per cube number per level (variant 3, two-angle shuffle with a 3 s firing
        // block); later calls with the same number do nothing.
        if (NeedToShuffle(cubeNumber))
        {
            ShuffleBlocks(3);
        }
    }

    void ClearShuffleDictionary()
    {
        shuffleDictionary.Clear();
    }

    bool NeedToShuffle(int cubeNumber)
    {
        if (!shuffleDictionary.ContainsKey(cubeNumber))
        {
            shuffleDictionary.Add(cubeNumber, true);
            return true;
        }
        return false;
    }

    public void ShuffleBlocks(int variant)
    {
        if (levelPrefab == null)
            return;

        // Each variant blocks firing for its own time: 1 shakes the camera and shuffles (2 s), 2
        // rotates the floor (3.5 s), 3 shuffles two angles (3 s), 4 shuffles four angles (6 s).
        // Other values do nothing.
        if(variant == 1)
        {
            GameController.instance.events.shakeCamera.Invoke();
            levelPrefab.ShuffleBlocks();
            DisableFiring(2f);
        }
        else if (variant == 2)
        {
            DisableFiring(3.5f);
            levelPrefab.RotateFloor();
        }
        else if (variant == 3)
        {
            DisableFiring(3f);
            levelPrefab.ShuffleTwoAngles();
        }
        else if (variant == 4)
        {
            DisableFiring(6f);
            levelPrefab.ShuffleFourAngles();
        }
    }

    void DisableFiring(float timeout)
    {
        DisableAiming();
        if (cube != null)
        {
            // The unfired player cube is removed while shuffling; EnableFiring creates a new one
            // when the timeout ends.
            cube.Clear();
        }
        TimeUtils.instance.StopCallLater(CreateNextCube);
        TimeUtils.instance.CallLater(EnableFiring, timeout);
        fireDisabled = true;
        levelPrefab.EnableShakeBlocker();
    }

    void EnableFiring()
    {
        fireDisabled = false;
        levelPrefab.DisableShakeBlocker();
        // Goes through CreateNextCube, so an ad cube can appear here once its conditions are met.
        CreateNextCube();
    }

    public void OnBombNotice(bool hasCube)
    {
        bool showMessage = hasCube;
        // The notice is hidden while the player is already holding dynamite.
        if(hasCube && cube != null && cube is DynamitePrefab)
        {
            showMessage = false;
        }
        GameController.instance.events.showBombNotification.Invoke(showMessage);
    }

    public int GetCurrentCubeNumer()
    {
        if(cube == null)
        {
            return 0;
        }

        // Returns 0 when there is no player cube or it is no longer in its moving state.
        return cube.moving ? cube.number : 0;
    }
}
