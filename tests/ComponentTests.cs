using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ComponentTests : ItemWorld
{
    string Shape() => string.Join(" ", Live().Where(c => !c.moving).Select(c => c.number + "@" + c.transform.position));

    [Fact]
    public void CheatsChangeLevelWrapBelowZeroAndEndTheRound()
    {
        var g = scene.GameController;
        Play();
        g.CheatLevelUp();
        Assert.Equal("2", scene.LevelText.text);
        g.CheatLevelDown();
        g.CheatLevelDown();
        Assert.Equal(scene.Config.levels.levels.Count - 1, g.level);
        Engine.Run(3f);
        g.CheatWin();
        Assert.True(scene.Ui.IsLoseWindowActive());
        scene.Click("Restart");
        Engine.Run(3f);
        g.CheatLose();
        Assert.True(scene.Ui.IsLoseWindowActive());
    }

    [Fact]
    public void MainMenuSavesTheBoardNewGameRestoresItRestartMovesOn()
    {
        var g = scene.GameController;
        var save = Path.Combine(dataPath, "levelData.dat");
        Play();
        Drag(60);
        Release();
        Engine.Run(2f);
        var shape = Shape();
        g.ShowMainMenu();
        Assert.True(scene.Board == null);
        Assert.True(File.Exists(save));
        g.StartNewGame();
        Assert.Equal(shape, Shape());

        g.RestartLevel();
        Assert.False(File.Exists(save));
        Assert.Equal(1, Data.level);
        Assert.Equal("2", scene.LevelText.text);
        g.StartNewGame();
        Assert.Equal(Vector3.zero, scene.Board.transform.position);
    }

    [Fact]
    public void ShufflesHoldFiringForTheirTimeSmartShuffleOncePerNumber()
    {
        Play();
        var home = scene.Camera.transform.position;
        foreach (var (v, t) in new[] { (1, 2f), (2, 3.5f), (3, 3f), (4, 6f) })
        {
            L.ShuffleBlocks(v);
            Engine.Frame();
            if (v == 1) Assert.NotEqual(home, scene.Camera.transform.position);
            Engine.Run(0.4f);
            Assert.True(v == 1 ? Live().Any(c => c.transform.position.y > 2) : scene.Board.floor.transform.localEulerAngles != Vector3.zero);
            Assert.DoesNotContain(Live(), c => c.moving);
            Engine.Run(t - 0.5f);
            Assert.True(L.fireDisabled);
            Engine.Run(0.2f);
            Assert.False(L.fireDisabled);
            Waiting();
        }
        L.SmartShuffleBlocks(8);
        Assert.True(L.fireDisabled);
        Engine.Run(3.1f);
        L.SmartShuffleBlocks(8);
        Assert.False(L.fireDisabled);
    }

    [Fact]
    public void PromoButtonsCycleVisibilityAndGiveABombAndAHeartCoinsAdd()
    {
        Play();
        var go = new GameObject("Promo");
        go.SetActive(false);
        var promo = go.AddComponent<PromoUI>();
        Button B(string field)
        {
            var b = new GameObject(field);
            b.AddComponent<Image>().color = Color.red;
            b.AddComponent<Text>();
            b.AddComponent<HidableButton>();
            b.transform.SetParent(go.transform);
            var button = b.AddComponent<Button>();
            Engine.SetField(promo, field, button);
            return button;
        }
        Button mode = B("_promoModeButton"), bomb = B("_getBombButton"), heart = B("_getJokerButton");
        go.SetActive(true);

        mode.onClick.Invoke();
        Assert.Equal(Color.clear, bomb.GetComponent<Image>().color);
        Assert.False(heart.GetComponent<Text>().enabled);
        mode.onClick.Invoke();
        Assert.False(scene.IngameUi.activeSelf);
        mode.onClick.Invoke();
        Assert.True(scene.IngameUi.activeSelf);
        Assert.Equal(Color.red, mode.GetComponent<Image>().color);

        bomb.onClick.Invoke();
        Assert.Equal("6", scene.BombCountText.text);
        Assert.IsType<DynamitePrefab>(Waiting());
        heart.onClick.Invoke();
        Assert.Equal("6", scene.HeartCountText.text);
        Assert.IsType<JokerPrefab>(Waiting());

        scene.GameController.AddCoin();
        Assert.Equal(1, Data.coins);
    }

    [Fact]
    public void AdWindowClosesWhenAnAdEndsAndOnOkRestoringTime()
    {
        var go = new GameObject("AdWindow");
        go.SetActive(false);
        var w = go.AddComponent<AdWindow>();
        w.okButton = new GameObject("AdOk").AddComponent<Button>();
        go.SetActive(true);
        Engine.Frame();
        scene.Items.ShowAdAndGiveItems(0, 1, GameController.PL_REWARDED_GET_ITEM_IN_GAME_BOMB, null);
        Assert.False(go.activeSelf);
        go.SetActive(true);
        Time.timeScale = 0;
        w.okButton.onClick.Invoke();
        Assert.False(go.activeSelf);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void MergeFliesItsScoreUpAndItsEffectFollowsTheNewCube()
    {
        Play();
        Merge(2);
        var fly = Object.FindObjectsOfType<ScoreFly>().Single();
        var fx = Object.FindObjectsOfType<CubeEffectPoolController>().Single();
        var cube = fx.target;
        Assert.Equal("score_4", fly.meshFilter.mesh.name);
        Assert.Equal(4, cube.GetComponent<CubePrefab>().number);
        Assert.Equal(new Vector3(0, .5f, 0), fly.transform.position);
        Engine.Run(0.4f);
        Assert.True(fly.transform.position.y > 1);
        Assert.Equal(cube.position, fx.transform.position);
        Engine.Run(0.5f);
        Assert.False(fly.gameObject.activeSelf);
        Assert.Equal(0, PoolController.ObjectPool["score_fly"].Count);
        Engine.Run(1.2f);
        Assert.False(fx.gameObject.activeSelf);
        Merge(2);
        Assert.Contains(fly, Object.FindObjectsOfType<ScoreFly>());
    }

    [Fact]
    public void SplatterListenerPutsADecalInThePoolForEachHit()
    {
        var pool = new GameObject("Decals").AddComponent<ParticleSystem>();
        pool.gameObject.AddComponent<SplatterParticlesPool>();
        var blast = new GameObject("Blast");
        var ps = blast.AddComponent<ParticleSystem>();
        blast.AddComponent<SplatterListener>().color = Color.red;
        Engine.Frame();
        ps.Collide(scene.Game, new Vector3(1, 2, 3), Vector3.up);
        ps.Collide(scene.Game, Vector3.zero, Vector3.up);
        var got = new ParticleSystem.Particle[4];
        Assert.Equal(1, pool.GetParticles(got));
        Assert.Equal(new Vector3(1, 2, 3), got[0].position);
        Assert.Equal(Color.red, got[0].startColor);
    }

    [Fact]
    public void PoolTestSpawnsUpToItsCountFromEachNamedPool()
    {
        ObjectPoolLookupName Entry(string name, string asset)
        {
            var target = ScriptableObject.CreateInstance<ObjectPoolTarget>();
            target.name = asset;
            Engine.SetField(target, "prefab", Engine.Asset(new GameObject(asset)));
            var e = new ObjectPoolLookupName();
            Engine.SetField(e, "_name", name);
            Engine.SetField(e, "_serilizableObject", target);
            return e;
        }
        var so = ScriptableObject.CreateInstance<ScriptableObjectObjectPool>();
        Engine.SetField(so, "_pools", new List<ObjectPoolLookupName> { Entry("Cubes", "c"), Entry("", "Spheres") });
        var go = new GameObject("Spawner");
        go.SetActive(false);
        go.transform.position = new Vector3(0, 5, 0);
        var t = go.AddComponent<ScriptableobjectObjectPoolTest>();
        Engine.SetField(t, "_objectPool", so);
        Engine.SetField(t, "numberstospawn", 3);
        go.SetActive(true);
        Engine.Run(0.2f);
        Assert.Equal(3, so["Cubes"].Count);
        Assert.Equal(3, so["Spheres"].Count);
        Assert.Equal(3, GameObject.FindObjectsOfType<Transform>().Count(x => x.name.StartsWith("Spheres") && x.position.y == 5));
    }
}
