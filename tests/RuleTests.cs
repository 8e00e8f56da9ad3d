// Rules the game rests on: cube pools, level wrap, score events, save loading, big-merge windows,
// items, rate-us checks, play-time thresholds, labels, localization, cube number index.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Core.Services.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Rule checks that build only the objects they need, without a launched scene or save folder from
/// World.
/// </summary>
public class RuleTests
{
    /// <summary>
    /// Gives a bare CubePrefab with only its number set. The asserts compare prefabs by reference,
    /// so each call yields a distinct object even for the same number.
    /// </summary>
    static CubePrefab Cube(int n)
    {
        var c = Engine.Asset(new GameObject("cube_" + n)).AddComponent<CubePrefab>();
        c.number = n;
        return c;
    }

    [Fact]
    public void CubeSetDrawsByShotPoolAvoidsRepeatsAndPrefersListedEasyNumbers()
    {
        // A fixed seed makes the random picks below repeat from run to run. The fallback check at
        // the end relies on this to have drawn both pool cubes within 30 tries.
        UnityEngine.Random.InitState(11);
        CubePrefab c2 = Cube(2), c4 = Cube(4), c8 = Cube(8), c16 = Cube(16);
        var set = ScriptableObject.CreateInstance<CubeSetConfig>();
        set.cubesForSpawn.Add(c2);
        set.cubesForSpawnMedium.Add(c4);
        set.cubesForSpawnHard.Add(c8);
        set.cubesAll.AddRange(new[] { c2, c4, c8, c16 });
        // The shot index picks the pool: shots 0 to 19 use cubesForSpawn, 20 to 49 use
        // cubesForSpawnMedium, and 50 and up use cubesForSpawnHard. So shot 19 gives c2, 20 gives
        // c4, and even 500 still gives c8.
        Assert.Same(c2, set.GetCubePrefab(0));
        Assert.Same(c2, set.GetCubePrefab(19));
        Assert.Same(c4, set.GetCubePrefab(20));
        Assert.Same(c4, set.GetCubePrefab(49));
        Assert.Same(c8, set.GetCubePrefab(50));
        Assert.Same(c8, set.GetCubePrefab(500));
        // a pool of one gives its cube even when it repeats the last number
        Assert.Same(c2, set.GetCubePrefab(3, 2));

        // With two cubes in the easy pool, the second argument (the last number) is never
        // repeated. For every shot index from 0 to 19, a last 2 gives c4 and a last 4 gives c2.
        set.cubesForSpawn.Add(c4);
        for (int i = 0; i < 30; i++)
        {
            Assert.Same(c4, set.GetCubePrefab(i % 20, 2));
            Assert.Same(c2, set.GetCubePrefab(i % 20, 4));
        }

        // The first listed number that the shot's pool holds wins. For shot 0 the list 8, 16, 4, 2
        // skips 8 and 16, which the easy pool lacks, and takes 4 before 2.
        Assert.Same(c4, set.GetCubeFromNumberList(0, new List<int> { 8, 16, 4, 2 }));
        Assert.Same(c2, set.GetCubeFromNumberList(1, new List<int> { 2, 4 }));
        // When no listed number is in the pool, whether the list holds 8 and 16 or is empty, the
        // pick falls back to the pool itself. It yields both c2 and c4 and never c8 or c16 from
        // cubesAll.
        var fallback = new HashSet<CubePrefab>();
        for (int i = 0; i < 30; i++)
        {
            fallback.Add(set.GetCubeFromNumberList(4, new List<int> { 8, 16 }));
            fallback.Add(set.GetCubeFromNumberList(4, new List<int>()));
        }
        Assert.Equal(new HashSet<CubePrefab> { c2, c4 }, fallback);
    }

    [Fact]
    public void LevelConfigIndexWrapsAroundTheQueue()
    {
        var go = new GameObject("config");
        var config = go.AddComponent<MainConfig>();
        // With three levels in the queue the index wraps modulo the count: 3 gives level 0 and 13
        // gives 13 mod 3 = 1.
        var levels = Enumerable.Range(0, 3).Select(_ => ScriptableObject.CreateInstance<LevelConfig>()).ToList();
        config.levels = ScriptableObject.CreateInstance<LevelsQueue>();
        config.levels.levels = levels;
        Assert.Same(levels[0], config.GetLevelConfig(0));
        Assert.Same(levels[2], config.GetLevelConfig(2));
        Assert.Same(levels[0], config.GetLevelConfig(3));
        Assert.Same(levels[1], config.GetLevelConfig(13));
    }

    [Fact]
    public void CubeLabelsShowThousandsAsK()
    {
        // Up to 9999 the number prints whole. From 10000 up, the asserted labels match the number
        // divided by 1024 and rounded down, plus k: 10000 / 1024 = 9.77 gives 9k, 16384 / 1024
        // gives 16k.
        Assert.Equal("2", TextsPrefab.GetCubeText(2));
        Assert.Equal("9999", TextsPrefab.GetCubeText(9999));
        Assert.Equal("9k", TextsPrefab.GetCubeText(10000));
        Assert.Equal("16k", TextsPrefab.GetCubeText(16384));
        Assert.Equal("256k", TextsPrefab.GetCubeText(262144));
        // SetNumber writes the same label to every Text in the list: 32768 / 1024 = 32, so both
        // show 32k.
        var labels = new GameObject("texts").AddComponent<TextsPrefab>();
        labels.texts.Add(new GameObject("a").AddComponent<Text>());
        labels.texts.Add(new GameObject("b").AddComponent<Text>());
        labels.SetNumber(32768);
        Assert.All(labels.texts, t => Assert.Equal("32k", t.text));
    }

    [Fact]
    public void LocalizedItemsApplyFormatAndValuesToTheLocaleString()
    {
        const string aim = "Drag to aim, release to shoot";
        var go = new GameObject("tmp");
        // The object stays inactive while stringId and format are set, so activating it applies
        // the text with both already in place.
        go.SetActive(false);
        var tmp = go.AddComponent<TextMeshProUGUI>();
        var item = go.AddComponent<LocalizedItem>();
        item.stringId = LocaleConst.AIM_TIME;
        item.format = "Hint: {0}";
        go.SetActive(true);
        Assert.Equal("Hint: " + aim, tmp.text);

        // An empty format shows the locale string alone, and the value 5 does not appear in it.
        item.format = "";
        item.values = new[] { "5" };
        item.ApplyLocalizedString();
        Assert.Equal(aim, tmp.text);
        item.format = "<{0}>";
        // A language change reapplies the text with the item's current format, without a direct
        // call on the item.
        LocaleService.Instance.onLanguageChanged();
        Assert.Equal("<" + aim + ">", tmp.text);
        // An unknown id still goes through the format, with the placeholder [localize this] in
        // place of the locale string.
        item.stringId = "ids_missing";
        item.ApplyLocalizedString();
        Assert.Equal("<[localize this]>", tmp.text);
        // An empty id leaves whatever text the component already has.
        item.stringId = "";
        tmp.text = "kept";
        item.ApplyLocalizedString();
        Assert.Equal("kept", tmp.text);

        // LegacyLocalizedItem follows the same rule for a UI Text on activation: the format wraps
        // the locale string.
        var legacyGo = new GameObject("legacy");
        legacyGo.SetActive(false);
        var text = legacyGo.AddComponent<Text>();
        var legacy = legacyGo.AddComponent<LegacyLocalizedItem>();
        legacy.stringId = LocaleConst.AIM_TIME;
        legacy.format = "[{0}]";
        legacy.values = new[] { "x" };
        legacyGo.SetActive(true);
        Assert.Equal("[" + aim + "]", text.text);
    }

    [Fact]
    public void IndexOfCubeNumberCountsDoublingsAndGivesZeroForInvalidInput()
    {
        // The index counts doublings from the start number, which defaults to 2: 2048 = 2 × 2^10
        // gives 10, and 4 → 8 → 16 gives 2. Numbers that no doubling reaches give 0, such as 1, 6,
        // or 16 from 3.
        Assert.Equal(10, GameController.IndexOfCubeNumber(2048));
        Assert.Equal(2, GameController.IndexOfCubeNumber(16, 4));
        Assert.Equal(0, GameController.IndexOfCubeNumber(1));
        Assert.Equal(0, GameController.IndexOfCubeNumber(6));
        Assert.Equal(0, GameController.IndexOfCubeNumber(16, 3));
    }
}

public class SceneRuleTests : World
{
    /// <summary>
    /// A serializable type outside the save's own types, used to check that Load refuses it.
    /// </summary>
    [Serializable] public class Foreign { public int n = 3; }

    /// <summary>
    /// These read the saves back from disk, so the checks see what was written and not the
    /// in-memory data.
    /// </summary>
    GameData SavedGame() { SaveController.instance.Load(out var d); return d; }
    AnalyticsData SavedAnalytics() { SaveController.instance.LoadAnalytics(out var a); return a; }

    /// <summary>
    /// Serializes straight into the test save folder, bypassing the save controller, so Load meets
    /// files it never wrote.
    /// </summary>
    void Write(string name, object o)
    {
        using (var f = File.Create(Path.Combine(dataPath, name))) new BinaryFormatter().Serialize(f, o);
    }

    [Fact]
    public void ScoreRaisesNewHighscoreOnceThenHighScoreChangedButNotInTheFirstGame()
    {
        var events = GameController.instance.events;
        var fresh = new List<int>();
        var higher = new List<int>();
        events.newHighscore.AddListener(fresh.Add);
        events.highScoreChanged.AddListener(higher.Add);
        var data = scene.GameController.gameData;
        var level = scene.LevelController;
        // A fresh launch starts at level 0, start 1 and best 0. Scores in this first game raise
        // neither event.
        Assert.Equal((0, 1, 0), (data.level, data.gameStarts, data.highScore));
        level.score = 10;
        level.score = 30;
        Assert.Empty(fresh);
        Assert.Empty(higher);

        // In a later game with best 50, the score 40 stays below it. The score 60 is the first to
        // pass it and fires newHighscore once, while 70 and 90 fire only highScoreChanged.
        data.gameStarts = 2;
        data.highScore = 50;
        level.score = 40;
        Assert.Empty(fresh);
        level.score = 60;
        level.score = 70;
        level.score = 90;
        Assert.Equal(new[] { 60 }, fresh);
        Assert.Equal(new[] { 70, 90 }, higher);
    }

    [Fact]
    public void LoadRefusesForeignTypesAndBrokenSavesWithDefaults()
    {
        // A list of CubeData loads as itself. A Foreign object, or a list of them, comes back as a
        // default plain object, even though the requested type object could hold either.
        var saver = new SaveControllerAbstract<object>();
        Write("own.dat", new List<CubeData> { new CubeData { number = 8 } });
        saver.Load(out var own, "/own.dat");
        Assert.Equal(8, Assert.IsType<List<CubeData>>(own).Single().number);
        Write("foreign.dat", new Foreign());
        saver.Load(out var foreign, "/foreign.dat");
        Assert.Equal(typeof(object), foreign.GetType());
        Write("list.dat", new List<Foreign> { new Foreign() });
        saver.Load(out var list, "/list.dat");
        Assert.Equal(typeof(object), list.GetType());

        var data = scene.GameController.gameData;
        data.highScore = 999;
        data.itemBombs = 1;
        scene.GameController.SaveGame();
        Launch();
        Assert.Equal(999, scene.GameController.gameData.highScore);
        string file = Path.Combine(dataPath, "gameData.dat");
        // A corrupt gameData.dat loads as defaults on the next launch: high score 0, 5 bombs and a
        // first start.
        File.WriteAllBytes(file, new byte[] { 0, 1, 0, 0, 0, 255, 255, 255, 255, 1, 0, 0, 0, 42, 7, 7 });
        Launch();
        var broken = scene.GameController.gameData;
        Assert.Equal((0, 5, 1), (broken.highScore, broken.itemBombs, broken.gameStarts));
        // High score 5 is saved and the file then deleted, so a missing file is shown to give the
        // same defaults as a broken one.
        broken.highScore = 5;
        scene.GameController.SaveGame();
        File.Delete(file);
        Launch();
        var missing = scene.GameController.gameData;
        Assert.Equal((0, 5, 1), (missing.highScore, missing.itemBombs, missing.gameStarts));
    }

    [Fact]
    public void BigMergeWindowsShow128And256OnceOthersEveryTime()
    {
        var shown = new List<int>();
        var big = new List<int>();
        void Listen()
        {
            GameController.instance.events.showCubeCollapsedWindow.AddListener(shown.Add);
            GameController.instance.events.showBigCubeCollapsedWindow.AddListener(big.Add);
        }
        // Each merge is followed by 2.1 s, enough for its window to appear before the next merge.
        void Merge(int n) { GameController.instance.events.cubeCollapsed.Invoke(n); Engine.Run(2.1f); }
        Listen();
        Merge(32);
        Merge(64);
        Assert.Empty(shown);
        // Merges below 128 show no window, 128 and 256 show once each, and 512 shows every time.
        Merge(128);
        Merge(128);
        Merge(256);
        Merge(256);
        Merge(512);
        Merge(512);
        Assert.Equal(new[] { 128, 256, 512, 512 }, shown);
        // The next merge comes only 1 s after this 512, before its window appears, and only the
        // 1024 window is recorded.
        GameController.instance.events.cubeCollapsed.Invoke(512);
        Engine.Run(1f);
        Merge(1024);
        Assert.Equal(new[] { 128, 256, 512, 512, 1024 }, shown);
        // 2048 and 4096 go to the big window and not to the regular one.
        Merge(2048);
        Merge(4096);
        Assert.Equal(new[] { 2048, 4096 }, big);
        Assert.Equal(5, shown.Count);

        // After a relaunch, 128 and 256 still show nothing, so their shown-once marks outlive the
        // launch.
        Launch();
        Listen();
        Merge(128);
        Merge(256);
        Assert.Equal(5, shown.Count);
    }

    [Fact]
    public void GiveItemsAddsBombsOrHeartsAndAlwaysSaves()
    {
        var items = scene.Items;
        // Type 0 adds bombs and type 1 adds hearts; both start at 5 here, so 3 more bombs makes 8.
        // A negative count subtracts. An unknown type such as 7 changes neither, yet the whole
        // game data is still saved, including the in-memory high score 77.
        items.GiveItems(0, 3);
        Assert.Equal((8, 5), (items.bombs.count, items.hearts.count));
        Assert.Equal((8, 5), (SavedGame().itemBombs, SavedGame().itemHearts));
        items.GiveItems(1, -2);
        Assert.Equal((8, 3), (items.bombs.count, items.hearts.count));
        Assert.Equal(3, SavedGame().itemHearts);
        scene.GameController.gameData.highScore = 77;
        items.GiveItems(7, 4);
        Assert.Equal((8, 3), (items.bombs.count, items.hearts.count));
        var saved = SavedGame();
        Assert.Equal((8, 3, 77), (saved.itemBombs, saved.itemHearts, saved.highScore));
    }

    [Fact]
    public void RewardsAlternateHeartBombHeartTwoEach()
    {
        // Three rewards for a 128 merge alternate heart, bomb, heart, with a count of 2 each.
        var rewards = Enumerable.Range(0, 3).Select(_ => scene.Items.GetRewardForCubeNumber(128)).ToList();
        Assert.Equal(new[] { scene.Config.heartConfig, scene.Config.bombConfig, scene.Config.heartConfig },
            rewards.Select(r => r.config));
        Assert.All(rewards, r => Assert.Equal(2, r.count));
    }

    [Fact]
    public void RateUsChecksLevelCubeTimeAndCooldown()
    {
        var rate = RateUsController.instance;
        var data = scene.GameController.gameData;
        var analytics = scene.GameController.analyticsData;
        // The first prompt comes at level 20. Once rateUsLevel is 5, it moves to level 25. Only a
        // 2048 merge qualifies, not 1024 or 4096.
        Assert.False(rate.NeedToShowRateUsLevel(19));
        Assert.True(rate.NeedToShowRateUsLevel(20));
        analytics.rateUsLevel = 5;
        Assert.False(rate.NeedToShowRateUsLevel(24));
        Assert.True(rate.NeedToShowRateUsLevel(25));
        Assert.True(rate.NeedToShowRateUsAfterCollapse(2048));
        Assert.False(rate.NeedToShowRateUsAfterCollapse(1024));
        Assert.False(rate.NeedToShowRateUsAfterCollapse(4096));
        Assert.False(rate.NeedToShowRateUsTime(30));

        // A prompt 100 s ago blocks both checks, while one 86401 s ago, just over a day, allows
        // them again. A finished rating blocks them regardless.
        analytics.lastRateUsTimestamp = Timestamp.get() - 100;
        Assert.False(rate.NeedToShowRateUsLevel(25));
        Assert.False(rate.NeedToShowRateUsAfterCollapse(2048));
        analytics.lastRateUsTimestamp = Timestamp.get() - 86401;
        Assert.True(rate.NeedToShowRateUsLevel(25));
        data.rateUsWasMade = true;
        Assert.False(rate.NeedToShowRateUsLevel(25));
        Assert.False(rate.NeedToShowRateUsAfterCollapse(2048));
        data.rateUsWasMade = false;

        // At 60× time scale, 15.1 s of run takes game time past 900 s, after which the time check
        // passes.
        Time.timeScale = 60f;
        Engine.Run(15.1f);
        Time.timeScale = 1f;
        Assert.True(Time.time > 900);
        Assert.True(rate.NeedToShowRateUsTime(30));

        // RateUs prints its store link line to the console, which is captured here and restored in
        // finally even if the call throws.
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try { RateUsController.RateUs(); }
        finally { Console.SetOut(console); }
        Assert.Contains("\n[url] market://details?id=", output.ToString());
    }

    [Fact]
    public void PlayTimeThresholdsAreMarkedAndSavedOnceEach()
    {
        string file = Path.Combine(dataPath, "analytics.dat");
        var analytics = scene.GameController.analyticsData;
        File.Delete(file);
        // At 0.5 s nothing is saved yet; by 1.1 s the 1000 mark is saved and the play time exceeds
        // 1000.
        GameClock.Instance.StartPlayTime = 1000;
        Engine.Run(0.5f);
        Assert.False(File.Exists(file));
        Assert.False(analytics.playTime_1000);
        Engine.Run(0.6f);
        var saved = SavedAnalytics();
        Assert.True(saved.playTime_1000);
        Assert.False(saved.playTime_1800);
        Assert.True(saved.playTime > 1000);

        // Jumping to 2500 passes both 1800 and 2300, but one frame marks only 1800 and the next
        // marks 2300: one threshold per frame.
        GameClock.Instance.StartPlayTime = 2500;
        Engine.Frame();
        Assert.Equal((true, false), (SavedAnalytics().playTime_1800, SavedAnalytics().playTime_2300));
        Engine.Frame();
        saved = SavedAnalytics();
        Assert.True(saved.playTime_2300);
        Assert.True(saved.playTime >= 2500);
        // With 1000, 1800 and 2300 all marked, a further second writes no file.
        File.Delete(file);
        Engine.Run(1f);
        Assert.False(File.Exists(file));
    }
}
