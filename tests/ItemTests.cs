using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Shared helpers: device lines, the board's live cubes, a cube put on the board.</summary>
public abstract class ItemWorld : World
{
    protected LevelController L => scene.LevelController;
    protected GameData Data => scene.GameController.gameData;

    protected static string Cap(Action a)
    {
        var w = new StringWriter(); var old = Console.Out;
        Console.SetOut(w);
        try { a(); } finally { Console.SetOut(old); }
        return w.ToString();
    }

    protected IEnumerable<CubePrefab> Live() => scene.Board.cubes.Where(c => c != null && c.gameObject.activeSelf && !c.clearing);
    protected CubePrefab Waiting() => Live().Single(c => c.moving);

    protected CubePrefab Put(int n, Vector3 at)
    {
        var c = UnityEngine.Object.Instantiate(scene.Config.levels.levels[0].cubeSet.GetCubeByNumber(n), scene.Board.transform);
        c.transform.position = at;
        scene.Board.AddCube(c);
        return c;
    }

    protected void Merge(int n) => L.CollapseCubes(Put(n, new Vector3(-.5f, .5f, 0)), Put(n, new Vector3(.5f, .5f, 0)));
}

public class ItemTests : ItemWorld
{
    [Fact]
    public void ReviveClearsTheLoseZoneAndPlayGoesOn()
    {
        Play();
        for (int i = 0; i < 40 && !scene.Ui.IsLoseWindowActive(); i++) { Release(); Engine.Run(1f); }
        Assert.True(scene.Ui.IsLoseWindowActive());
        Put(2, new Vector3(2, .5f, -3.5f));

        Assert.Contains("[ad] rewarded revive", Cap(() => Assert.True(scene.Click("Revive"))));
        Engine.Run(0.5f);
        Assert.False(scene.Ui.IsLoseWindowActive());
        Assert.DoesNotContain(Live(), c => !c.moving && c.transform.position.z < -2.5f);
        Assert.All(Live(), c => Assert.False(c.rb.isKinematic));
        var cube = Waiting();
        Drag(-120);
        Release();
        Engine.Run(0.5f);
        Assert.True(cube.transform.position.z > -2f);
        Assert.NotSame(cube, Waiting());
    }

    [Fact]
    public void BombClearsCubesInReachScoresThemAndIsCountedAndSaved()
    {
        Play();
        Assert.Equal("5", scene.BombCountText.text);
        Assert.True(scene.Click("Bomb"));
        Engine.Run(0.5f);
        Assert.IsType<DynamitePrefab>(Waiting());
        var hit = Live().Single(c => c.number == 16 && c.transform.position.x < 0);
        Drag(-60);
        Release();
        Engine.Run(1f);
        Assert.True(hit == null || hit.clearing);
        Assert.Equal(16, L.score);
        Assert.Equal("4", scene.BombCountText.text);
        Assert.Equal(4, Data.itemBombs);

        Launch();
        Assert.Equal("4", scene.BombCountText.text);
        scene.Items.GiveItems(0, -4);
        Play();
        scene.Click("Bomb");
        Engine.Run(0.5f);
        Assert.IsNotType<DynamitePrefab>(Waiting());
    }

    [Fact]
    public void HeartDoublesTheCubeItHitsAndIsCounted()
    {
        Play();
        Assert.True(scene.Click("Heart"));
        Engine.Run(0.5f);
        Assert.IsType<JokerPrefab>(Waiting());
        Drag(-60);
        Release();
        Engine.Run(1f);
        Assert.Equal(2, Live().Count(c => c.number == 32));
        Assert.DoesNotContain(Live(), c => c.number == 16 && c.transform.position.z < 4);
        Assert.Equal(32, L.score);
        Assert.Equal("4", scene.HeartCountText.text);
        Assert.Equal(4, Data.itemHearts);
    }

    [Fact]
    public void MergeTo128PausesOpensRewardOkGivesItemsAndResumesOnce()
    {
        Play();
        Merge(64);
        Engine.Run(1.8f);
        Assert.False(scene.GetItemWindow.activeSelf);
        Release();
        Engine.Run(1f);
        Assert.True(scene.GetItemWindow.activeSelf);
        Assert.Same(scene.Config.heartConfig.icon, scene.GetItemWindow.GetComponentInChildren<UnityEngine.UI.Image>().sprite);
        Assert.All(Live(), c => Assert.True(c.rb.isKinematic));
        Assert.DoesNotContain(Live(), c => c.moving);

        Assert.Contains("[ad] rewarded get_item_in_game_heart", Cap(() => scene.Click("Ok")));
        Assert.Equal("7", scene.HeartCountText.text);
        Assert.False(scene.GetItemWindow.activeSelf);
        Engine.Run(0.5f);
        Waiting();
        Assert.All(Live(), c => Assert.False(c.rb.isKinematic));

        Launch();
        Play();
        Merge(64);
        Engine.Run(3f);
        Assert.False(scene.GetItemWindow.activeSelf);
    }

    [Fact]
    public void AfterSixteenShotsAnd32SecondsAnAdCubeDropsCoinsThatCubesCollect()
    {
        Play();
        for (int i = 0; i < 16; i++) { Drag((i % 5 - 2) * 60); Release(); Engine.Run(1.5f); scene.Click("Close"); }
        Assert.IsNotType<AdCubePrefab>(Waiting());
        Engine.Run(33f - Time.unscaledTime);
        Drag(-60);
        Release();
        Engine.Run(0.6f);
        Assert.IsType<AdCubePrefab>(Waiting());
        int score = L.score;
        Assert.Contains("[ad] interstitial ad_coin", Cap(() => { Release(); Engine.Run(1f); }));
        Assert.Equal(score + 100, L.score);
        int coins = scene.Board.coins.Count;
        Assert.InRange(coins, 1, 5);
        Assert.IsNotType<AdCubePrefab>(Waiting());
        Engine.Run(2f);
        Assert.True(scene.Board.coins.Count < coins);
        Assert.Equal(score + 100 + 10 * (coins - scene.Board.coins.Count), L.score);
        Engine.Run(33f);
        Release();
        Engine.Run(1f);
        Assert.IsNotType<AdCubePrefab>(Waiting());
    }

    [Fact]
    public void ShotSoundsAndVibratesBombShakesCameraSettingsSilence()
    {
        Play();
        var log = Cap(Release);
        Assert.Contains("[sound] cubeShot", log);
        Assert.Contains("[vibration] LightImpact", log);

        Engine.Run(1f);
        scene.Click("Bomb");
        Engine.Run(0.5f);
        var cam = scene.Camera.transform;
        var home = cam.position;
        float moved = 0;
        Release();
        for (int i = 0; i < 60; i++) { Engine.Frame(); moved = Math.Max(moved, Vector3.Distance(home, cam.position)); }
        Assert.True(moved > 0.001f);
        Assert.Equal(home, cam.position);

        Data.settingsSounds = false;
        Data.settingsVibration = false;
        scene.GameController.SaveGame();
        Launch();
        Play();
        log = Cap(() => { Release(); Engine.Run(1f); });
        Assert.DoesNotContain("[sound]", log);
        Assert.DoesNotContain("[vibration]", log);
    }
}
