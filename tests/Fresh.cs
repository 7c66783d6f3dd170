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

    public void Dispose()
    {
        if (Directory.Exists(folder)) Directory.Delete(folder, true);
    }
}
