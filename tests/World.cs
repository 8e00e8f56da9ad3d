// Test helper: a fresh scene from the example's Scene class, its saves in a temp folder, driven frame by frame.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class World : IDisposable
{
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "cubes-test-" + Guid.NewGuid().ToString("N"));
    protected Scene scene;

    protected World()
    {
        Directory.CreateDirectory(dataPath);
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", dataPath);
        Launch();
    }

    /// <summary>A new launch of the app on the same save folder.</summary>
    protected void Launch()
    {
        Engine.Reset();
        UnityEngine.Random.InitState(7);
        scene = Scene.Build();
        Engine.Run(0.05f);
    }

    /// <summary>Play, then wait for the board to drop in and the player cube to wait.</summary>
    protected void Play()
    {
        Assert.True(scene.Click("Play"));
        Engine.Run(3f);
    }

    protected static void Drag(float dx) { Engine.Touch(TouchPhase.Moved, new Vector2(dx, 0)); Engine.Frame(); }
    protected static void Release() { Engine.Touch(TouchPhase.Ended, Vector2.zero); Engine.Frame(); }

    public void Dispose()
    {
        Engine.Reset();
        Directory.Delete(dataPath, true);
    }
}
