/*
 * Each step uses a new SaveDataManager, so every load reads the file in Fresh's temporary folder.
 * The test checks that the first load returns defaults and creates the file, that a save followed
 * by a load returns the same scores, and that a reset brings the defaults back.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SaveDataTests : Fresh
{
    static SaveDataManager NewManager() => new GameObject("SaveDataManager").AddComponent<SaveDataManager>();

    [Fact]
    public void FirstLoadWritesDefaultsThenSavesAndResetsGoThroughTheFile()
    {
        var first = NewManager().SaveDataLoad();
        Assert.True(first.Default);
        Assert.Equal(new[] { 100, 90, 80, 70, 60, 50, 40, 30, 20, 10 }, first.Score);
        Assert.True(File.Exists(Path.Combine(folder, ".savedata.json")));

        // The scores are 7, 14, …, 70, so none of them match the defaults.
        var scores = Enumerable.Range(1, 10).Select(i => i * 7).ToArray();
        NewManager().SaveDataSave(scores);
        var manager = NewManager();
        var loaded = manager.SaveDataLoad();
        Assert.False(loaded.Default);
        Assert.Equal(scores, loaded.Score);

        // The reset is made through one manager and then checked by loading with a new one.
        manager.SaveDataReset();
        var reset = NewManager().SaveDataLoad();
        Assert.True(reset.Default);
        Assert.Equal(first.Score, reset.Score);
    }
}
