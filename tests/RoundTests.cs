/*
 * Each test loads GameScene through Play, which registers every scene and starts this one. It then
 * drives the round with At, RunUntil and Until, and finds objects by name. These tests pin down
 * the round's timeline: a 3 s countdown in state Start, then Playing, the time limit shown as 0 by
 * 63.1 s, and End about 3 s later. The player starts at (0, 0, -8), so distances are measured from
 * there.
 */
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs 7 to 16 and 19 on the example's game scene, loaded as the start loads it and fed device events.</summary>
public class RoundTests : Fresh
{
    /// <summary>
    /// Both are looked up by name on every use, so they always read the currently loaded scene.
    /// </summary>
    static GameObject Player => GameObject.Find("Player");
    static GameManager Manager => Find<GameManager>("GameManager");

    [Fact]
    public void CountdownShowsThreeTwoOneThenHidesAndOnlyThenThePlayerMoves()
    {
        Play("GameScene");
        var countdown = Find<TextMeshProUGUI>("StartCountDownText");
        // W is held from 0.5 s, during the countdown, to show that input is ignored until play
        // begins.
        At(0.5, "<Keyboard>/w", 1);
        Assert.Equal("ゲーム開始まで3", countdown.text);
        Engine.RunUntil(1.5);
        Assert.Equal("ゲーム開始まで2", countdown.text);
        Engine.RunUntil(2.5);
        Assert.Equal("ゲーム開始まで1", countdown.text);
        Engine.RunUntil(2.95);
        // At 2.95 s the player is still exactly at the start point and the state is still Start,
        // even though W is held.
        Assert.True(Player.transform.position == new Vector3(0, 0, -8));
        Assert.Equal(GameManager.GameState.Start, Manager.state);
        Engine.RunUntil(3.2);
        Assert.False(countdown.gameObject.activeSelf);
        Assert.Equal(GameManager.GameState.Playing, Manager.state);
        Engine.RunUntil(4.5);
        // W has been held since 0.5 s, so once Playing begins at 3 s the player walks toward +z.
        Assert.True(Player.transform.position.z > -7.5f);
    }

    [Fact]
    public void AtTheTimeLimitEveryCharacterStopsAndTheRoundEndsAfterTheCoolTime()
    {
        Play("GameScene");
        // By 63.1 s the timer text has reached 0 and every character has been given the end flag.
        Engine.RunUntil(63.1);
        Assert.Equal("TIME LIMIT:0", Find<TextMeshProUGUI>("TimerText").text);
        Assert.True(Manager.GameEnd);
        Assert.True(Find<PlayerActions>("Player").GameEnd);
        Assert.All(new[] { "Sentouin_0", "Sentouin_1" }, name => Assert.True(Find<NPCActions>(name).GameEnd));
        // HeroControl's flag is read through Field, which finds public and non-public instance
        // fields by reflection.
        Assert.All(new[] { "Hero_0", "Hero_1" }, name => Assert.True((bool)Field(Find<HeroControl>(name), "GameEnd")));
        Assert.Equal("GameEnd", Find<Animator>("KAIJIN").lastTrigger);
        // These positions are taken at the limit; at 65.9 s they must be unchanged while the state
        // is still Playing.
        var before = new[] { "Hero_0", "Hero_1", "Sentouin_0", "Sentouin_1", "KAIJIN" }.Select(n => GameObject.Find(n).transform.position).ToArray();
        Engine.RunUntil(65.9);
        Assert.Equal(GameManager.GameState.Playing, Manager.state);
        Assert.Equal(before, new[] { "Hero_0", "Hero_1", "Sentouin_0", "Sentouin_1", "KAIJIN" }.Select(n => GameObject.Find(n).transform.position));
        Engine.RunUntil(66.2);
        // End arrives between 65.9 s and 66.2 s, about 3 s after the limit.
        Assert.Equal(GameManager.GameState.End, Manager.state);
    }

    [Fact]
    public void PlayerWalksWithTheCameraSprintsJumpsAndAttacks()
    {
        Play("GameScene");
        var body = Player.transform;
        At(3.1, "<Keyboard>/w", 1);
        At(4.1, "<Keyboard>/w", 0);
        // The start z is -8, so z + 8 is the distance walked in one second of W.
        float walked = body.position.z + 8;
        Assert.InRange(walked, 1f, 2.1f);
        Assert.Equal(0, body.position.x, 2);
        At(4.5, "<Keyboard>/leftShift", 1);
        var start = body.position;
        At(4.6, "<Keyboard>/w", 1);
        At(5.6, "<Keyboard>/w", 0);
        // Sprinting must cover more than 1.5 times the walking distance in the same one second.
        Assert.True(body.position.z - start.z > walked * 1.5f);
        At(5.8, "<Keyboard>/leftShift", 0);

        // Turn the camera a quarter to the right, then forward is +x.
        At(6, "<Keyboard>/rightArrow", 1);
        At(7.5, "<Keyboard>/rightArrow", 0);
        start = body.position;
        At(8, "<Keyboard>/w", 1);
        At(9, "<Keyboard>/w", 0);
        // After the turn, W moves the player more than 1 along +x, while z stays equal to one
        // decimal place.
        Assert.True(body.position.x - start.x > 1);
        Assert.Equal(start.z, body.position.z, 1);

        At(10, "<Keyboard>/space", 1);
        At(10.1, "<Keyboard>/space", 0);
        Engine.RunUntil(10.4);
        // 0.3 s after the jump key is released the player is above 0.5; by 12 s it has landed back
        // at 0.
        Assert.True(body.position.y > 0.5f);
        Engine.RunUntil(12);
        Assert.Equal(0, body.position.y, 2);

        var range = Player.GetComponentInChildren<SENTOUINAttackCollider>().GetCollider();
        At(12.5, "<Keyboard>/j", 1);
        At(12.6, "<Keyboard>/j", 0);
        // The attack range is on at 13.4 s and off by 13.6 s, so its active window starts about
        // 0.9 s after the J press.
        Engine.RunUntil(13.4);
        Assert.True(range.enabled);
        Engine.RunUntil(13.6);
        Assert.False(range.enabled);
    }

    [Fact]
    public void TheRightStickTurnsTheCameraAtARateAsTheArrowKeysDo()
    {
        Play("GameScene");
        At(4, "<Gamepad>/rightStick", -1, 0);
        At(4.5, "<Gamepad>/rightStick", 0, 0);
        var start = Player.transform.position;
        At(5, "<Gamepad>/leftStick", 0, 1);
        At(7, "<Gamepad>/leftStick", 0, 0);
        var walked = Player.transform.position - start;
        // Atan2(-x, z) is the walking heading from +z, counted positive toward -x. For example, a
        // walk of (-1, 0, 3) gives atan2(1, 3) ≈ 18.4°. Holding the stick left for 0.5 s must turn
        // the heading more than 15° that way.
        Assert.True(Math.Atan2(-walked.x, walked.z) * 180 / Math.PI > 15);
    }

    [Fact]
    public void AHeroThePlayerAttacksHitsBackUntilThePlayerIsDownThenTheHpComesBack()
    {
        Play("GameScene");
        var player = Find<PlayerControl>("Player");
        var gauge = Find<Slider>("LifeGuage");
        var score = Find<TextMeshProUGUI>("ScoreText");
        At(8, "<Keyboard>/w", 1);
        // The player walks toward +z until z ≥ 2.3, allowing up to 8 s, before W is released and
        // the attack is made.
        Until(() => Player.transform.position.z >= 2.3f, 8);
        At(Time.time + 0.1, "<Keyboard>/w", 0);
        At(Time.time + 0.3, "<Keyboard>/j", 1);
        At(Time.time + 0.1, "<Keyboard>/j", 0);
        // The test waits up to 1 s for an object named after either hero plus " Notice" to appear.
        Until(() => GameObject.Find("Hero_0 Notice") != null || GameObject.Find("Hero_1 Notice") != null, 1);
        // Each hit removes 2 points, so hit points step 8, 6, 4, 2. One extra frame lets the gauge
        // and the score text catch up, and the score reads 10 - hp; for example, hp 6 gives
        // "SCORE:4".
        for (int hp = 8; hp > 0; hp -= 2)
        {
            Until(() => player.HitPoint == hp, 3);
            Engine.Frame();
            Assert.Equal(hp, gauge.value);
            Assert.Equal($"SCORE:{10 - hp}", score.text);
        }
        Until(() => player.HitPoint == 0, 3);
        Assert.True(player.KnockOut);
        double down = Time.time;
        Until(() => !player.KnockOut, 11);
        // The knockout must last 10 s, within 0.1 s either way.
        Assert.InRange(Time.time - down, 9.9, 10.1);
        Assert.Equal(10, player.HitPoint);
        // The score stays at 10 after the hit points are restored.
        Assert.Equal("SCORE:10", score.text);
    }

    [Fact]
    public void HpHealsOneASecondOnlyFiveSecondsAfterTheLastHit()
    {
        Play("GameScene");
        var player = Find<PlayerControl>("Player");
        Engine.RunUntil(1);
        player.Damage();
        Engine.RunUntil(3);
        player.Damage();
        // Damage at 1 s and again at 3 s takes the hit points from 10 to 6.
        Assert.Equal(6, player.HitPoint);
        // The heal loop ticks each second from the start; the pause ends 5 s after the last hit.
        Engine.RunUntil(7.9);
        // The last hit was at 3 s, so healing stays paused until 8 s.
        Assert.Equal(6, player.HitPoint);
        Engine.RunUntil(10.1);
        // Ticks at 8, 9 and 10 s each add one point: 6 + 3 = 9.
        Assert.Equal(9, player.HitPoint);
        Engine.RunUntil(20);
        // Healing stops at 10.
        Assert.Equal(10, player.HitPoint);
    }

    [Fact]
    public void AttackingEquipmentCostsAPointOnceInTwoSeconds()
    {
        Play("GameScene");
        var player = Find<PlayerControl>("Player");
        var range = Player.GetComponentInChildren<SENTOUINAttackCollider>().GetCollider();
        var equipment = GameObject.Find("FilmCamera").transform;
        Engine.RunUntil(3.1);
        // Stand just in front of the film camera.
        equipment.position = range.transform.position + new Vector3(0, -1, 0.3f);
        At(3.2, "<Keyboard>/j", 1);
        At(3.3, "<Keyboard>/j", 0);
        Engine.RunUntil(3.4);
        // The first attack on the equipment costs one point.
        Assert.Equal(1, player.MistakeSum);
        At(4.6, "<Keyboard>/j", 1);
        At(4.7, "<Keyboard>/j", 0);
        Engine.RunUntil(4.8);
        // The attack at 4.6 s comes within 2 s of the first, so it costs nothing.
        Assert.Equal(1, player.MistakeSum);
        At(6.5, "<Keyboard>/j", 1);
        At(6.6, "<Keyboard>/j", 0);
        Engine.RunUntil(6.7);
        // The attack at 6.5 s comes more than 2 s after the first, so it costs a second point.
        Assert.Equal(2, player.MistakeSum);
    }

    [Theory]
    [InlineData(false, Scenes.PushLayer, true)]
    [InlineData(true, Scenes.PushLayer, false)]
    [InlineData(false, Scenes.GroundLayer, false)]
    public void WalkingIntoTheBoxPushesItSidewaysOnlyWhenMovableAndOnAPushLayer(bool kinematic, int layer, bool pushed)
    {
        Play("GameScene");
        var box = GameObject.Find("Box");
        (box.GetComponent<Rigidbody>().isKinematic, box.layer) = (kinematic, layer);
        At(4, "<Keyboard>/d", 1);
        At(6, "<Keyboard>/d", 0);
        var position = box.transform.position;
        // A push shows up as the box's x moving past 3.5.
        Assert.Equal(pushed, position.x > 3.5f);
        // The box's y and z must stay at 0 and -8, so the push is purely sideways along x.
        Assert.Equal((0f, -8f), (position.y, MathF.Round(position.z, 2)));
        // The player stops at the box's side (half widths 0.3 and 0.5), not inside it.
        Assert.InRange(position.x - Player.transform.position.x, 0.79f, pushed ? 3 : 0.81f);
    }

    [Fact]
    public void EscapeEndsTheRoundOnlyAfterTheCountdown()
    {
        Play("GameScene");
        At(1, "<Keyboard>/escape", 1);
        At(1.1, "<Keyboard>/escape", 0);
        Engine.RunUntil(3.5);
        // Escape pressed at 1 s, during the countdown, is ignored, and play starts as usual.
        Assert.Equal(GameManager.GameState.Playing, Manager.state);
        At(4, "<Keyboard>/escape", 1);
        Engine.RunUntil(4.1);
        // Escape pressed at 4 s ends the round within 0.1 s.
        Assert.Equal(GameManager.GameState.End, Manager.state);
    }
}
