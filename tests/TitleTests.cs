/*
 * Each test starts MenuScene through Play, feeds key and button events at set times with At, and
 * checks the rule panel, the save file, the scene change and the guide texts. SaveFile writes a
 * ranking into Fresh's folder before the scene loads, so the reset can be seen in the file.
 */
using System.IO;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>Jobs 2 (gamepad), 3, 4 and 5 on the example's title scene, fed device events.</summary>
public class TitleTests : Fresh
{
    [Fact]
    public void ZTogglesTheRulesAndStartIsBlockedWhileTheyAreOpen()
    {
        Play("MenuScene");
        // RulePanel is read by reflection through Field.
        var panel = (GameObject)Field(Find<MenuManager>("MenuManager"), "RulePanel");
        At(1, "<Keyboard>/z", 1);
        Engine.RunUntil(1.1);
        Assert.True(panel.activeSelf);
        Assert.StartsWith("むかーしむかし", Find<TextMeshProUGUI>("RuleText").text);
        At(1.2, "<Keyboard>/space", 1);
        // Space is pressed and released while the panel is open, and it must neither change the
        // scene nor show the loading text; the ?. operator covers Find returning null.
        At(1.3, "<Keyboard>/space", 0);
        At(1.4, "<Keyboard>/z", 0);
        Engine.RunUntil(2);
        Assert.Equal("MenuScene", Engine.SceneName);
        Assert.False(GameObject.Find("LoadingText")?.activeSelf ?? false);
        // Held past the 0.5 s cooldown, the key closes the panel again.
        At(2.1, "<Keyboard>/z", 1);
        Engine.RunUntil(2.2);
        Assert.False(panel.activeSelf);
    }

    [Fact]
    public void DeleteResetsTheRankingOnlyAfterTheRulesHaveBeenOpenASecond()
    {
        // The ranking written here is not the default one, so a reset is visible in the file.
        string file = SaveFile("{\"Default\":false,\"Score\":[9,8,7,6,5,4,3,2,1,0]}");
        Play("MenuScene");
        At(1, "<Keyboard>/z", 1);
        At(1.1, "<Keyboard>/z", 0);
        At(1.5, "<Keyboard>/delete", 1);
        At(1.6, "<Keyboard>/delete", 0);
        Engine.RunUntil(2);
        // Delete at 1.5 s, only 0.5 s after the panel opened, leaves the file as it was.
        Assert.Contains("[9,8,7", File.ReadAllText(file));
        At(2.3, "<Keyboard>/delete", 1);
        Engine.RunUntil(2.4);
        // Delete at 2.3 s, 1.3 s after the panel opened, rewrites the file with the default
        // ranking.
        Assert.Equal("{\"Default\":true,\"Score\":[100,90,80,70,60,50,40,30,20,10]}", File.ReadAllText(file));
    }

    [Fact]
    public void SpaceReleasedLoadsTheGameAndKeepsSaveDataAndDeviceMonitor()
    {
        Play("MenuScene");
        var bgm = Find<AudioSource>("BGM");
        At(1, "<Keyboard>/space", 1);
        At(1.1, "<Keyboard>/space", 0);
        Engine.Frame();
        // One frame after space is released, the loading text is showing and the key guide has
        // been removed.
        Assert.True(GameObject.Find("LoadingText").activeSelf);
        Assert.Null(GameObject.Find("KeyGuide"));
        Engine.Frame();
        // By the next frame the music has started to fade.
        Assert.True(bgm.volume < 1);
        Engine.RunUntil(1.5);
        Assert.Equal("GameScene", Engine.SceneName);
        Assert.NotNull(Find<SaveDataManager>("SaveDataManager"));
        Assert.NotNull(Find<DeviceMonitor>("DeviceMonitor"));
        // By 1.5 s GameScene is loaded; the save manager and the device monitor carry over, and
        // MenuManager is gone.
        Assert.Null(GameObject.Find("MenuManager"));
    }

    [Fact]
    public void AfterAGamepadButtonTheGuidesNameTheGamepad()
    {
        Play("MenuScene");
        At(1, "<Gamepad>/leftShoulder", 1);
        Engine.RunUntil(1.1);
        Assert.StartsWith("Bボタンでゲーム開始", Find<TextMeshProUGUI>("KeyGuide").text);
        // A single press of the gamepad's left shoulder switches both the key guide and the rule
        // text to gamepad wording.
        Assert.EndsWith("Lボタンでタイトルへ", Find<TextMeshProUGUI>("RuleText").text);
    }
}
