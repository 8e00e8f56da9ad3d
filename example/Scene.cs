// The host's part: builds in code what the game's Unity scene and prefab assets would hold (no Unity here).
// Art is blank: silent clips, empty sprites, materials and meshes. Used by Program.cs and by the tests.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Core.Services.Localization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds in code the objects, components, config assets, pools and UI the game runs on, keeps
/// references to them, and reads the result back as text. Build creates three inactive roots and
/// fills the config. It then adds the controllers, pools, camera and UI while every root is still
/// inactive, so no Awake runs before all references are wired; the roots are activated last.
/// Buttons is filled by AddButton as the UI is built, so Click knows only the names made there.
/// Screen reads the labels, open windows and the board's cubes and coins into lines of text.
/// </summary>
public class Scene
{
    /// <summary>Cube numbers of the cube set: 2 to 262144.</summary>
    public static readonly int[] Numbers = Enumerable.Range(1, 18).Select(i => 1 << i).ToArray();

    /// <summary>
    /// The three roots start inactive and the rest hang under them, so nothing wakes until Build
    /// activates the roots.
    /// </summary>
    public GameObject Game, Camera, Canvas, MainMenu, IngameUi, LoseWindow, GetItemWindow;
    public GameController GameController;
    public LevelController LevelController;
    public UiController Ui;
    public ItemController Items;
    public MainConfig Config;
    /// <summary>
    /// The labels Screen reads; the two count labels are children of the Bomb and Heart buttons.
    /// </summary>
    public Text LevelText, ScoreText, BestText, BombCountText, HeartCountText;
    public GameObject Hint;
    /// <summary>Every button of the scene by its object's name (Play, Bomb, Heart, Restart, Revive, Ok, Close).</summary>
    public readonly Dictionary<string, Button> Buttons = new Dictionary<string, Button>();

    /// <summary>The board now in play, or null.</summary>
    public LevelPrefab Board => LevelController.levelPrefab;

    /// <summary>Builds the whole scene inactive, then activates it (Awake, OnEnable); Start runs on the next frame.</summary>
    public static Scene Build()
    {
        // No component added below runs Awake until the SetActive calls at the end, because every
        // root stays inactive until then.
        var s = new Scene();
        s.Game = Root("Game");
        s.Camera = Root("Main Camera");
        s.Canvas = Root("Canvas");
        s.Config = s.Game.AddComponent<MainConfig>();
        s.BuildConfig();

        var g = s.Game;
        s.GameController = g.AddComponent<GameController>();
        s.LevelController = g.AddComponent<LevelController>();
        g.AddComponent<InputController>();
        s.Ui = g.AddComponent<UiController>();
        s.Items = g.AddComponent<ItemController>();
        g.AddComponent<SaveController>();
        var audio = g.AddComponent<AudioData>();
        audio.music = Clip("music");
        // Each public field of AudioData holding a non-null List<AudioClip> gets one silent clip
        // named after the field; null list fields fail the pattern and are skipped.
        foreach (var f in typeof(AudioData).GetFields())
            if (f.GetValue(audio) is List<AudioClip> clips) clips.Add(Clip(f.Name));
        g.AddComponent<SoundController>();
        g.AddComponent<CollapseCubeController>();
        g.AddComponent<RateUsController>();
        g.AddComponent<TimeUtils>();
        s.BuildPools();

        s.Camera.transform.position = new Vector3(0, 9, -11);
        s.Camera.AddComponent<MF.GradientBackground>();
        s.GameController.cameraController = s.Camera.AddComponent<CameraController>();
        s.BuildUi();
        Engine.Validate(s.GameController);   // fills _rewardedButtons, as the editor did when the scene was saved

        // Only here do the roots wake; their children wake with them.
        s.Game.SetActive(true);
        s.Camera.SetActive(true);
        s.Canvas.SetActive(true);
        return s;
    }

    void BuildConfig()
    {
        var c = Config;
        var set = ScriptableObject.CreateInstance<CubeSetConfig>();
        foreach (int n in Numbers)
        {
            // Every cube gets the blast effect, and only 128 and up also get confetti.
            var cube = CubeAsset<CubePrefab>("cube_" + n, n, "cube");
            cube.createEffect1 = Asset("blast");
            if (n >= 128) cube.createEffect2 = Asset("confetti");
            set.cubesAll.Add(cube);
        }
        set.cubesForSpawn.AddRange(set.cubesAll.Take(5));                 // 2 to 32
        set.cubesForSpawnMedium.AddRange(set.cubesAll.Take(6));           // 2 to 64
        set.cubesForSpawnHard.AddRange(set.cubesAll.Skip(1).Take(6));     // 4 to 128

        // The special cubes carry number 2 and no cube tag, so Kind names them by type, not
        // number.
        c.dynamite = CubeAsset<DynamitePrefab>("dynamite", 2, "Untagged");
        c.joker = CubeAsset<JokerPrefab>("joker", 2, "Untagged");
        c.adCube = CubeAsset<AdCubePrefab>("ad_cube", 2, "Untagged");
        var coin = Asset("coin");
        coin.tag = "coin";
        // The coin's collider is a 0.3-unit trigger, so it is detected without blocking anything.
        Box(coin, new Vector3(0.3f, 0.3f, 0.3f), true);
        c.coin = coin.AddComponent<CoinPrefab>();
        c.coin.coinModel = Child("model", coin);
        c.scoreFlyPrefab = Asset("score_fly");
        c.collapseEffect = Asset("collapse_effect");
        c.dynamiteExplosion = Asset("dynamite_explosion");
        c.jokerEffect = Asset("joker_effect");
        c.adCubeEffect = Asset("ad_cube_effect");
        c.coinEffect = Asset("coin_effect");
        c.victoryEffect = Asset("victory_effect");
        c.aimingPrefab = Asset("aiming");
        c.bombConfig = Item(ItemType.IN_GAME_BOMB);
        c.heartConfig = Item(ItemType.IN_GAME_HEART);
        // Both variants are looked up in the set built above, so they are the same assets the
        // levels use.
        c.cubeVariant2 = set.GetCubeByNumber(2);
        c.cubeVariant2048 = set.GetCubeByNumber(2048);
        c.cubeVariant2048icon = new Sprite();

        var env = ScriptableObject.CreateInstance<EnvironmentConfig>();
        env.skybox = new Material();
        env.skyGradient = new Gradient();
        var board = BoardAsset();
        c.levels = ScriptableObject.CreateInstance<LevelsQueue>();
        // Both levels share the set, environment and board and differ only in their layouts.
        c.levels.levels = new List<LevelConfig>
        {
            Level("level_1", set, env, board, "2:-2:4.5 8:-1:4.5 4:0:4.5 16:1:4.5 2:2:4.5 16:-1:3.5 32:1:3.5"),
            Level("level_2", set, env, board, "4:-2:4.5 2:0:4.5 8:2:4.5 16:-1:3.5 4:1:3.5 2:0:2.5"),
        };
    }

    /// <summary>A level whose layout object holds cubes given as "number:x:z" (on the floor); its OnValidate fills cubesOnLevel.</summary>
    static LevelConfig Level(string name, CubeSetConfig set, EnvironmentConfig env, LevelPrefab board, string cubes)
    {
        var layout = Asset(name);
        foreach (var spec in cubes.Split(' '))
        {
            // Each spec is split on ':' and each part parsed with the invariant culture.
            // "16:-1:3.5" gives {16, -1, 3.5}, and a malformed part makes float.Parse throw.
            var p = spec.Split(':').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
            // A y of 0.5 rests a 1-unit cube's bottom on the floor top at y 0. The first field is
            // cast back to int to pick the cube.
            Object.Instantiate(set.GetCubeByNumber((int)p[0]), layout.transform).transform.localPosition = new Vector3(p[1], 0.5f, p[2]);
        }
        var level = ScriptableObject.CreateInstance<LevelConfig>();
        level.name = name;
        level.level = layout;
        level.env = env;
        level.cubeSet = set;
        level.board = board;
        // Runs after the layout's cubes are placed, since they are what it gathers.
        Engine.Validate(level);
        return level;
    }

    /// <summary>
    /// The board: a 5 x 10 floor (top at y 0, z from -5 to 5) between side walls and a back wall; the launch
    /// line at z -4 from point2 (x -2) to point1 (x 2), a hair above the floor, under a "lose" trigger; cubes fly along +z.
    /// </summary>
    static LevelPrefab BoardAsset()
    {
        var go = Asset("board");
        var board = go.AddComponent<LevelPrefab>();
        // The floor is centred at y -0.5 with height 1, so its top is at y 0.
        board.floor = Child("floor", go, new Vector3(0, -0.5f, 0));
        Box(board.floor, new Vector3(5, 1, 10));
        // The side walls are centred at x ±3 and are 1 wide, so their inner faces are at ±2.5, the
        // floor's edges. The back wall's inner face is at z 5, the floor's end.
        Box(Child("wall_left", go, new Vector3(-3, 2.5f, 0)), new Vector3(1, 6, 10));
        Box(Child("wall_right", go, new Vector3(3, 2.5f, 0)), new Vector3(1, 6, 10));
        Box(Child("wall_back", go, new Vector3(0, 2.5f, 5.5f)), new Vector3(7, 6, 1));
        // A y of 0.51 keeps the launch points 0.01 above the floor top.
        board.point1 = Child("point1", go, new Vector3(2, 0.51f, -4)).transform;
        board.point2 = Child("point2", go, new Vector3(-2, 0.51f, -4)).transform;
        // Centred at z -4 with depth 2, the trigger spans z -5 to -3 around the launch line and y
        // 0 to 2.
        var death = Child("death_area", go, new Vector3(0, 1, -4));
        death.tag = "lose";
        board.deathArea = Box(death, new Vector3(5, 2, 2), true);
        // The coin drop area hangs at y 4 over z -1.5 to 4.5; the bomb notice area covers z -3 to
        // 0.
        board.coinDropArea = Box(Child("coin_drop_area", go, new Vector3(0, 4, 1.5f)), new Vector3(4, 1, 6), true);
        board.bombNoticeArea = Box(Child("bomb_notice_area", go, new Vector3(0, 1, -1.5f)), new Vector3(5, 2, 3), true);
        board.shakeBlocker = Child("shake_blocker", go, new Vector3(0, 2.5f, -2.5f));
        Box(board.shakeBlocker, new Vector3(5, 6, 1));
        // A solid wall at z -2.5, 5 wide and 6 high, kept inactive until something turns it on.
        board.shakeBlocker.SetActive(false);
        return board;
    }

    /// <summary>The PoolController's pools: "score_fly" and, per cube number index i, "blast_i" and "confetti_i".</summary>
    void BuildPools()
    {
        var fly = Asset("score_fly");
        fly.AddComponent<ScoreFly>().meshFilter = fly.AddComponent<MeshFilter>();
        var effect = Asset("cube_effect");
        effect.AddComponent<CubeEffectPoolController>();
        // The index i matches PoolController.PovToIndex, where 2 is 0, so blast_0 belongs to cube
        // 2. Both effect kinds share one prefab.
        var pools = new List<ObjectPoolLookupName> { Pool("score_fly", fly) };
        for (int i = 0; i < Numbers.Length; i++)
        {
            pools.Add(Pool("blast_" + i, effect));
            pools.Add(Pool("confetti_" + i, effect));
        }
        // Written while Game is inactive, because PoolController.Awake builds ObjectPool from
        // _pools.
        Engine.SetField(Game.AddComponent<PoolController>(), "_pools", pools);

        var flyConfig = ScriptableObject.CreateInstance<ScoreFlyConfig>();
        // Mesh i is named for 2 << i: score_2, score_4, up to score_1073741824. This follows the
        // same 2-is-0 indexing as PovToIndex.
        flyConfig.Meshes = Enumerable.Range(0, 30).Select(i => new Mesh { name = "score_" + (2 << i) }).ToArray();
        Engine.SetField(Game.AddComponent<ScoreFlyController>(), "_config", flyConfig);
    }

    void BuildUi()
    {
        var canvas = Canvas;
        MainMenu = Child("MainMenu", canvas);
        AddButton("Play", MainMenu).onClick.AddListener(GameController.StartMenuClicked);
        GameController.mainMenuPrefab = MainMenu;

        IngameUi = Child("IngameUi", canvas);
        var ingame = IngameUi.AddComponent<IngameUiController>();
        ingame.levelText = LevelText = Label("Level", IngameUi);
        ingame.scoreText = ScoreText = Label("Score", IngameUi);
        ingame.bestScoreText = BestText = Label("Best", IngameUi);
        ingame.hint = Hint = Child("Hint", IngameUi);
        Hint.AddComponent<Text>();
        // The hint's text comes from the localized string with this id.
        Hint.AddComponent<LegacyLocalizedItem>().stringId = "ids_aim_time";
        ingame.bombButton = AddButton("Bomb", IngameUi);
        ingame.bombCountText = BombCountText = Label("BombCount", ingame.bombButton.gameObject);
        ingame.heartButton = AddButton("Heart", IngameUi);
        ingame.heartCountText = HeartCountText = Label("HeartCount", ingame.heartButton.gameObject);
        // One IngameUiController is shared by GameController and UiController.
        GameController.ingameUi = Ui.ingameUi = ingame;

        LoseWindow = Child("LoseWindow", canvas);
        Ui.loseWindow = LoseWindow;
        Ui.restartButton = AddButton("Restart", LoseWindow);
        // The Button is added first, which satisfies RewardedAdButton's RequireComponent.
        Ui.reviveButton = AddButton("Revive", LoseWindow).gameObject.AddComponent<RewardedAdButton>();
        Ui.reviveButton.placement = GameController.PL_REWARDED_REVIVE;
        // Both windows start hidden; Screen lists only the ones active in the hierarchy.
        LoseWindow.SetActive(false);

        GetItemWindow = Child("GetItemWindow", canvas);
        var window = GetItemWindow.AddComponent<GetItemWindow>();
        window.okButton = AddButton("Ok", GetItemWindow);
        window.closeButton = AddButton("Close", GetItemWindow);
        window.rewardIcon = Child("Icon", GetItemWindow).AddComponent<Image>();
        Ui.getItemWindow = window;
        GetItemWindow.SetActive(false);
    }

    // ---- the screen and the buttons -----------------------------------------------------------------

    /// <summary>The button on the object of that name if it is shown (active in the hierarchy), else null.</summary>
    public Button Button(string name) =>
        Buttons.TryGetValue(name, out var b) && b != null && b.gameObject.activeInHierarchy && b.enabled ? b : null;

    /// <summary>Presses the named button if it is shown; false if not.</summary>
    public bool Click(string name)
    {
        // Button returns null for unknown names and for buttons that are destroyed, hidden or
        // disabled, so Click then does nothing and returns false.
        var b = Button(name);
        // Listeners run at once; a frame still has to pass for anything they schedule.
        b?.onClick.Invoke();
        return b != null;
    }

    /// <summary>What the screen shows: the in-game labels, the open windows with their buttons, the board's cubes and coins.</summary>
    public string Screen()
    {
        var sb = new StringBuilder();
        // The header line appears only while the in-game UI is shown.
        if (IngameUi != null && IngameUi.activeInHierarchy)
        {
            sb.Append($"level {LevelText.text} | score {ScoreText.text} | best {BestText.text} | bombs {BombCountText.text} | hearts {HeartCountText.text}");
            if (Hint.activeInHierarchy) sb.Append($" | hint \"{Hint.GetComponent<Text>().text}\"");
            sb.AppendLine();
        }
        // Only the Canvas's direct children are checked. GetComponentsInChildren skips inactive
        // objects by default, so only shown buttons are listed.
        foreach (Transform t in Canvas.transform)
            if (t.gameObject != IngameUi && t.gameObject.activeInHierarchy)
                sb.AppendLine($"window {t.name}: " + string.Join(" ", t.GetComponentsInChildren<Button>().Select(b => "[" + b.name + "]")));
        if (Board != null)
        {
            // Null, inactive and clearing cubes are left out. moving is checked before flying, so
            // a cube that is both reads "waiting".
            foreach (var cube in Board.cubes)
                if (cube != null && cube.gameObject.activeSelf && !cube.clearing)
                    sb.AppendLine($"  {Kind(cube)} {Pos(cube.transform.position)}{(cube.moving ? " waiting" : cube.flying ? " flying" : "")}");
            foreach (var coin in Board.coins)
                if (coin != null) sb.AppendLine($"  coin {Pos(coin.transform.position)}");
        }
        // TrimEnd drops the trailing newline of the last line.
        return sb.ToString().TrimEnd();
    }

    /// <summary>
    /// The type checks come before the number, since the special cubes also carry number 2.
    /// </summary>
    static string Kind(CubePrefab c) =>
        c is DynamitePrefab ? "bomb" : c is JokerPrefab ? "heart" : c is AdCubePrefab ? "ad" : "cube " + c.number;

    /// <summary>
    /// One decimal in the invariant culture, so -2 prints as "-2.0" in any locale.
    /// </summary>
    static string Pos(Vector3 p) => string.Format(CultureInfo.InvariantCulture, "({0:0.0}, {1:0.0}, {2:0.0})", p.x, p.y, p.z);

    // ---- building helpers ---------------------------------------------------------------------------

    static GameObject Root(string name)
    {
        var go = new GameObject(name);
        // The roots start inactive so that Build can wire everything before any Awake runs.
        go.SetActive(false);
        return go;
    }

    static GameObject Asset(string name) => Engine.Asset(new GameObject(name));

    /// <summary>A child made under parent before any component is added, so it wakes with its parent.</summary>
    static GameObject Child(string name, GameObject parent, Vector3 localPosition = default)
    {
        var go = new GameObject(name);
        // With worldPositionStays false, the local position set next is taken relative to the
        // parent.
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = localPosition;
        return go;
    }

    static BoxCollider Box(GameObject go, Vector3 size, bool trigger = false)
    {
        var box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
        return box;
    }

    /// <summary>A 1-unit cube prefab: collider, body, trail, and a child with its number label.</summary>
    static T CubeAsset<T>(string name, int number, string tag) where T : CubePrefab
    {
        var go = Asset(name);
        go.tag = tag;
        Box(go, Vector3.one);
        go.AddComponent<Rigidbody>();
        // The trail exists but starts disabled.
        go.AddComponent<TrailRenderer>().enabled = false;
        var label = Child("texts", go);
        // The child's Text is registered in TextsPrefab.texts.
        label.AddComponent<TextsPrefab>().texts.Add(label.AddComponent<Text>());
        // The number is set after AddComponent<T>.
        var cube = go.AddComponent<T>();
        cube.number = number;
        return cube;
    }

    static ItemConfig Item(ItemType type)
    {
        var item = ScriptableObject.CreateInstance<ItemConfig>();
        item.type = type;
        item.icon = new Sprite { name = type.ToString() };
        return item;
    }

    /// <summary>
    /// 4410 samples at 44100 Hz in one channel make a 0.1-second clip.
    /// </summary>
    static AudioClip Clip(string name) => AudioClip.Create(name, 4410, 1, 44100, false);

    static ObjectPoolLookupName Pool(string name, GameObject prefab)
    {
        var target = ScriptableObject.CreateInstance<ObjectPoolTarget>();
        target.name = name;
        // These private fields are what CreatePools reads through Prefab, Name and
        // SerilizableObject; the entry's name becomes the pool's key.
        Engine.SetField(target, "prefab", prefab);
        var entry = new ObjectPoolLookupName();
        Engine.SetField(entry, "_name", name);
        Engine.SetField(entry, "_serilizableObject", target);
        return entry;
    }

    Text Label(string name, GameObject parent) => Child(name, parent).AddComponent<Text>();

    Button AddButton(string name, GameObject parent)
    {
        var b = Child(name, parent).AddComponent<Button>();
        // A second button with the same name replaces the first in the lookup.
        Buttons[name] = b;
        return b;
    }
}
