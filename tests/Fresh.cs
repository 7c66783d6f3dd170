using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from an empty engine, with its own save folder and its output kept.</summary>
public abstract class Fresh : IDisposable
{
    protected readonly StringWriter output = new StringWriter();
    protected readonly string folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    protected Fresh()
    {
        Engine.Reset();
        Engine.Out = output;
        Console.SetError(TextWriter.Null);
        Application.persistentDataPath = folder;
    }

    /// <summary>Starts the game on a scene as the start does.</summary>
    protected static void Play(string scene)
    {
        Scenes.Register();
        Engine.Start(scene);
    }

    /// <summary>Runs until the time, then feeds one device event.</summary>
    protected static void At(double time, string control, float x, float y = 0)
    {
        Engine.RunUntil(time);
        UnityEngine.InputSystem.InputSystem.Feed(control, new Vector2(x, y));
    }

    /// <summary>Runs frame by frame until the condition holds, failing after the time given.</summary>
    protected static void Until(Func<bool> condition, double seconds)
    {
        double end = Time.time + seconds;
        while (!condition()) { Assert.True(Time.time < end, "timed out"); Engine.Frame(); }
    }

    /// <summary>Writes a ranking into the save file, as an earlier round would have; returns the file's path.</summary>
    protected string SaveFile(string json)
    {
        Directory.CreateDirectory(folder);
        string file = Path.Combine(folder, ".savedata.json");
        File.WriteAllText(file, json);
        return file;
    }

    protected static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

    protected static object Field(object target, string name) =>
        target.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).GetValue(target);

    public void Dispose()
    {
        if (Directory.Exists(folder)) Directory.Delete(folder, true);
    }
}
