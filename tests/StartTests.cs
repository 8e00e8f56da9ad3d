/*
 * A first launch writes gameData.dat and analytics.dat, counts one game start and leaves input
 * off. Pressing Play removes the main menu, turns input on and leaves exactly one moving cube,
 * placed at the midpoint between the board's point1 and point2 in x and z, beside cubes already
 * resting on the board.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests : World
{
    [Fact]
    public void LaunchLoadsSavesAndPlayLeavesACubeWaitingOnTheLaunchLine()
    {
        Assert.True(File.Exists(Path.Combine(dataPath, "gameData.dat")));
        Assert.True(File.Exists(Path.Combine(dataPath, "analytics.dat")));
        Assert.Equal(1, scene.GameController.gameData.gameStarts);
        Assert.False(scene.GameController.inputController.active);

        Play();

        Assert.True(scene.MainMenu == null);
        Assert.True(scene.GameController.inputController.active);
        var waiting = scene.Board.cubes.Where(c => c != null && c.moving).ToList();
        Assert.Single(waiting);
        var launch = (scene.Board.point1.position + scene.Board.point2.position) / 2;
        Assert.Equal(launch.x, waiting[0].transform.position.x, 3);
        Assert.Equal(launch.z, waiting[0].transform.position.z, 3);
        Assert.Contains(scene.Board.cubes, c => c != null && !c.moving && c.gameObject.activeSelf);
    }
}
