using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests : World
{
    CubePrefab Waiting() => scene.Board.cubes.Single(c => c != null && c.moving);
    bool Lost() => scene.Ui.IsLoseWindowActive();

    /// <summary>The board's cubes at rest (not waiting, flying or merged away): number and position.</summary>
    (int n, Vector3 p)[] Settled() => scene.Board.cubes
        .Where(c => c != null && c.gameObject.activeSelf && !c.clearing && !c.moving && !c.flying)
        .Select(c => (c.number, c.transform.position)).ToArray();

    static void Shoot(float dx, float wait) { Drag(dx); Release(); Engine.Run(wait); }

    /// <summary>Fires along one lane, a shot a second, until the lose window shows.</summary>
    void LoseRound(float dx)
    {
        for (int k = 0; k < 40 && !Lost(); k++) Shoot(dx, 1f);
        Assert.True(Lost());
    }

    [Fact]
    public void DragMovesTheWaitingCubeAlongXBetweenTheLaunchBounds()
    {
        Play();
        var cube = Waiting();
        var start = cube.transform.position;

        Drag(60);
        Assert.Equal(start.x + 1, cube.transform.position.x, 3);
        Assert.Equal(start.z, cube.transform.position.z, 3);
        Drag(600);
        Assert.Equal(scene.Board.point1.position.x, cube.transform.position.x, 3);
        Drag(-6000);
        Assert.Equal(scene.Board.point2.position.x, cube.transform.position.x, 3);
    }

    [Fact]
    public void ReleaseFiresTheCubeForwardAndTheNextWaitsHalfASecondLater()
    {
        Play();
        var cube = Waiting();
        float z = cube.transform.position.z;

        Release();
        Assert.True(cube.flying);
        Assert.False(cube.moving);
        Assert.True(cube.rb.velocity.z > 0);
        Engine.Frame();
        Assert.True(cube.transform.position.z > z);

        Engine.Run(0.45f);
        Assert.DoesNotContain(scene.Board.cubes, c => c != null && c.moving);
        Engine.Run(0.1f);
        Assert.NotSame(cube, Waiting());
    }

    [Fact]
    public void FirstFiveCubesTakeBoardNumbersLaterOnesThePoolAndEveryThirdIsLucky()
    {
        Play();
        // Leave only the 2s on the board, so a pick from the pool would show.
        foreach (var c in scene.Board.cubes.Where(c => !c.moving && c.number != 2).ToList())
            scene.Board.RemoveCube(c);
        Engine.Frame();

        for (int shot = 0; shot < 7; shot++)
        {
            var cube = Waiting();
            Assert.Equal(shot % 3 == 0, cube.isLucky);
            if (shot < 5) Assert.Contains(cube.number, Settled().Select(s => s.n));
            else if (shot == 5) Assert.NotEqual(2, cube.number);
            Shoot(0, 1f);
        }
    }

    [Fact]
    public void AFiredCubeStopsAtTheFirstCubeInItsWayAndRestsOnTheFloor()
    {
        Play();
        Drag(-60);   // lane x = -1: the 16 at z 3.5 is the first cube in the way
        var cube = Waiting();
        Release();
        Engine.Run(1.5f);

        Assert.False(cube.flying);
        Assert.Equal(-1f, cube.transform.position.x, 2);
        Assert.Equal(0.5f, cube.transform.position.y, 2);
        Assert.Equal(2.5f, cube.transform.position.z, 2);
        Assert.True(cube.rb.velocity.magnitude < 0.01f);
    }

    [Fact]
    public void EqualCubesMergeIntoDoubleScoreItAndALuckyOneJumpsTowardTheNearestEqual()
    {
        Play();
        var first = Waiting();   // shot 0: lucky
        Shoot(-60, 1f);
        var second = Waiting();
        Assert.Equal(first.number, second.number);
        Drag(-60);
        Release();
        for (int f = 0; f < 60 && scene.LevelController.score == 0; f++) Engine.Frame();

        int n = first.number * 2;
        Assert.Equal(n, scene.LevelController.score);
        Assert.Equal(n.ToString(), scene.ScoreText.text);
        Assert.False(first.gameObject.activeSelf || second.gameObject.activeSelf);
        var merged = scene.Board.cubes.Last(c => c != null && c.number == n && c.gameObject.activeSelf);
        Assert.Equal(-1f, merged.transform.position.x, 1);

        // The nearest other cube of the new number is where a lucky merge sends it.
        var target = scene.Board.cubes.Where(c => c != merged && c.number == n && c.gameObject.activeSelf)
            .OrderBy(c => (c.transform.position - merged.transform.position).sqrMagnitude).First();
        var to = target.transform.position - merged.transform.position;
        var v = merged.rb.velocity;
        Assert.True(v.y > 0);
        Assert.Equal(to.x / to.z, v.x / v.z, 2);
    }

    [Fact]
    public void ACubeInTheLoseZoneEndsTheRoundAndRestartGoesToTheNextLevel()
    {
        Play();
        Engine.Pause(true);
        Engine.Pause(false);
        string levelSave = Path.Combine(dataPath, "levelData.dat");
        Assert.True(File.Exists(levelSave));
        var board = scene.Board;

        LoseRound(0);
        Assert.True(scene.LoseWindow.activeSelf);
        Assert.False(File.Exists(levelSave));
        int score = scene.LevelController.score;
        Assert.True(score > 0);
        Assert.Equal(score, scene.GameController.gameData.highScore);

        Assert.True(scene.Click("Restart"));
        Assert.False(scene.LoseWindow.activeSelf);
        Engine.Run(3f);
        Assert.True(board == null);
        Assert.Equal(1, scene.GameController.gameData.level);
        Assert.Equal(scene.Config.levels.levels[1].cubesOnLevel.Length, Settled().Length);
        Waiting();
        Assert.Equal(0, scene.LevelController.score);

        Launch();
        Assert.Equal(1, scene.GameController.gameData.level);
        Assert.Equal(score, scene.GameController.gameData.highScore);
    }

    [Fact]
    public void ARoundBelowTheBestKeepsTheBest()
    {
        Play();
        LoseRound(0);
        int best = scene.GameController.gameData.highScore;
        scene.Click("Restart");
        Engine.Run(3f);

        scene.GameController.gameData.highScore = best = 1000000;
        LoseRound(0);
        Assert.InRange(scene.LevelController.score, 1, best - 1);
        Assert.Equal(best, scene.GameController.gameData.highScore);
    }

    [Fact]
    public void QuitSavesTheBoardAndTheNextLaunchRestoresIt()
    {
        Play();
        // Past the first five shots, so the waiting cube is a pool pick a fresh launch would not repeat.
        foreach (var dx in new[] { 60, -60, 60, -60, -60 }) Shoot(dx, 1f);
        // Until a shot merges: the merged-away cubes are still listed, cleared, and the next cube waits.
        for (int i = 0; i < 10 && !scene.Board.cubes.Any(c => c.clearing); i++) Shoot(i % 2 == 0 ? 60 : -60, 0.55f);
        Assert.Contains(scene.Board.cubes, c => c.clearing);
        var board = Settled();
        int score = scene.LevelController.score, next = Waiting().number;

        Engine.Quit();
        // A saved number the cube set lacks is skipped, and the rest of the save still loads.
        var saver = new SaveControllerAbstract<LevelData>();
        saver.Load(out var saved, "/levelData.dat");
        saved.cubes.Insert(0, new CubeData { number = 3 });
        saver.Save(saved, "/levelData.dat");
        Launch();

        var restored = Settled();
        Assert.Equal(board.Length, restored.Length);
        for (int i = 0; i < board.Length; i++)
        {
            Assert.Equal(board[i].n, restored[i].n);
            Assert.True((board[i].p - restored[i].p).magnitude < 0.01f, $"{board[i]} {restored[i]}");
        }
        Assert.Equal(score, scene.LevelController.score);
        Assert.Equal(next, Waiting().number);

        // Play flies the restored board in as it is: the same cubes in their places on it, no config cubes, one cube waiting.
        Assert.True(scene.Click("Play"));
        Engine.Frame();
        var onBoard = scene.Board.cubes.Where(c => c != null && c.gameObject.activeSelf && !c.moving).Select(c => (c.number, c.transform.localPosition)).ToArray();
        Assert.Equal(restored.Length, onBoard.Length);
        for (int i = 0; i < onBoard.Length; i++)
            Assert.True((restored[i].p - onBoard[i].localPosition).magnitude < 0.05f, $"{restored[i]} {onBoard[i]}");
        Engine.Run(3f);
        Assert.True(Settled().Length <= restored.Length);
        Assert.Equal(-4f, Waiting().transform.position.z, 2);

        // Reskinned cubes still report to the level controller.
        scene.Board.ProcessCubesSkins();
        Assert.All(scene.Board.cubes, c => Assert.Same(scene.LevelController, c.levelController));
    }
}
