/*
 * Plays the game scene and checks that the characters carry the round with no player input:
 * fighters close in and punch, heroes pick and switch targets, the kaijin shoots and patrols, and
 * the result screen ranks, saves and returns to the title. Each test advances the engine frame by
 * frame or to a given time, presses keys with At, and reads private state through Field.
 */
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

/// <summary>Jobs 13 to 16 on the example's game scene: the characters play the round by themselves.</summary>
public class CastTests : Fresh
{
    /// <summary>
    /// The distance to whichever hero is closer. The test expects it above 4 before the chase and
    /// below 1.5 once the punch starts, which shows the fighter walked in.
    /// </summary>
    static float ToNearestHero(GameObject from) =>
        new[] { "Hero_0", "Hero_1" }.Min(h => Vector3.Distance(from.transform.position, GameObject.Find(h).transform.position));

    [Fact]
    public void FightersChaseTheNearestHeroPunchAndFallAtTheEnd()
    {
        Play("GameScene");
        var fighter = GameObject.Find("Sentouin_0");
        var actions = fighter.GetComponent<NPCActions>();
        var range = fighter.GetComponentInChildren<SENTOUINAttackCollider>().GetCollider();
        float start = ToNearestHero(fighter);
        Until(() => actions.GetAttacking(), 10);
        Assert.True(ToNearestHero(fighter) < 1.5f && start > 4);
        double punch = Time.time;
        // The punch's range collider is checked one frame after attacking begins.
        Engine.Frame();
        Assert.True(range.enabled);
        Until(() => !actions.GetAttacking(), 2);
        // The punch should last about 1.5 seconds; the window from 1.49 to 1.52 leaves room for
        // the frame step.
        Assert.InRange(Time.time - punch, 1.49, 1.52);
        // Escape ends the round, after which the fighter must fall with the KnockOut trigger and
        // play its knockout sound.
        At(Time.time, "<Keyboard>/escape", 1);
        Engine.Frame();
        Assert.True(actions.GameEnd);
        Assert.Equal("KnockOut", fighter.GetComponent<Animator>().lastTrigger);
        Assert.Contains("sound knockout (Sentouin_0 knockout)", output.ToString());
    }

    [Fact]
    public void HeroesAttackKaijinSwitchToAPunchingFighterAndGoBackWhenItIsDown()
    {
        Play("GameScene");
        var hero = Find<HeroControl>("Hero_0");
        var kaijin = GameObject.Find("KAIJIN");
        // The hero's current target is a private field, so it is read by name each time it is
        // needed.
        GameObject Target() => (GameObject)Field(hero, "TargetEnemy");
        Engine.Frame();
        Assert.Same(kaijin, Target());
        Until(() => output.ToString().Contains("sound hit (KAIJIN hit)"), 10);
        Until(() => Target() != kaijin, 20);
        var fighter = Target();
        Assert.Equal("OtherSENTOUIN", fighter.tag);
        Until(() => fighter.GetComponent<NPCControl>().KnockOut, 10);
        // Once the fighter is down, the hero must be back on the kaijin within a second.
        Until(() => Target() == kaijin, 1);
    }

    [Fact]
    public void AHeroWhoseTargetGoesFarMidSwingPutsTheWeaponAwayAndWalksAfterIt()
    {
        Play("GameScene");
        var hero = Find<HeroControl>("Hero_0");
        var weapon = GameObject.Find("Hero_0 Weapon").GetComponent<Collider>();
        var kaijin = GameObject.Find("KAIJIN");
        Until(() => (HeroControl.HeroState)Field(hero, "state") == HeroControl.HeroState.Attack && weapon.enabled, 15);
        // Moving the kaijin 30 units away mid-swing must make the hero put the weapon away on the
        // next frame and then close at least one unit within a second.
        kaijin.transform.position += new Vector3(0, 0, -30);
        Engine.Frame();
        Assert.False(weapon.enabled);
        float far = Vector3.Distance(hero.transform.position, kaijin.transform.position);
        Engine.RunUntil(Time.time + 1);
        Assert.True(Vector3.Distance(hero.transform.position, kaijin.transform.position) < far - 1);
    }

    [Fact]
    public void KaijinWaitsShootsTenTimesWalksToTheNextMarkerAndStopsAtTheEnd()
    {
        Play("GameScene");
        var kaijin = Find<KaijinControl>("KAIJIN");
        Engine.RunUntil(2.9);
        Assert.Equal(KaijinControl.KaijinState.Wait, kaijin.state);
        Until(() => kaijin.state == KaijinControl.KaijinState.Attack, 1);
        int shots = 0;
        // The highest AttackCount seen is kept in shots, because the count may drop once the
        // kaijin starts to move. The waiting ends only when some shot was counted and the state is
        // Move, and the count must have reached exactly 10.
        Until(() => (shots = System.Math.Max(shots, (int)Field(kaijin, "AttackCount"))) > 0 && kaijin.state == KaijinControl.KaijinState.Move, 15);
        Assert.Equal(10, shots);
        Assert.Equal("AutoShot", kaijin.GetComponent<Animator>().lastTrigger);
        // The stub's == compares vectors with a tolerance, so a destination that differs only by
        // rounding still matches the marker.
        Assert.True(kaijin.GetComponent<NavMeshAgent>().destination == GameObject.Find("Marker_0").transform.position);
        Until(() => kaijin.state == KaijinControl.KaijinState.Wait, 10);
        Assert.True(Vector3.Distance(kaijin.transform.position, GameObject.Find("Marker_0").transform.position) < 0.1f);
        At(Time.time, "<Keyboard>/escape", 1);
        Engine.Frame();
        var stopped = kaijin.transform.position;
        Engine.RunUntil(Time.time + 5);
        // Assert.Equal goes through Vector3.Equals, which is exact, so the kaijin must not move at
        // all after the round ends.
        Assert.Equal(stopped, kaijin.transform.position);
        Assert.Equal("GameEnd", kaijin.GetComponent<Animator>().lastTrigger);
    }

    [Fact]
    public void ResultShowsTheRankingWithThisScoreSavesItAndSpaceGoesToTheTitle()
    {
        // This round should score 4, which ranks eighth: 6 stays seventh, 2 and 1 move down, and 0
        // drops out of the ten. The expected file and the blue line at 08 both follow from this.
        string file = SaveFile("{\"Default\":false,\"Score\":[18,16,14,12,10,8,6,2,1,0]}");
        Play("GameScene");
        Engine.RunUntil(3.5);
        Find<PlayerControl>("Player").Damage();
        Find<PlayerControl>("Player").Damage();
        At(4, "<Keyboard>/escape", 1);
        Engine.RunUntil(4.2);
        // GameObject.Find returns only active objects, so these checks mean the in-game score,
        // timer and life gauge are hidden on the result screen.
        Assert.Null(GameObject.Find("ScoreText"));
        Assert.Null(GameObject.Find("TimerText"));
        Assert.Null(GameObject.Find("LifeGuage"));
        var guide = Find<TextMeshProUGUI>("KeyGuideText");
        Assert.Equal("Spaceキー：タイトルへ", guide.text);
        Assert.Equal(new Color(1, 0, 0), guide.color);
        var ranking = Find<TextMeshProUGUI>("HighScoreText").text;
        Assert.Contains("07 : 0006\n<color=#0000ffff>08 : 0004\n</color>09 : 0002", ranking);
        Assert.Equal("{\"Default\":false,\"Score\":[18,16,14,12,10,8,6,4,2,1]}", File.ReadAllText(file));
        // Space is pressed at 5 seconds and released at 5.1, and the title scene must be loaded by
        // 5.3.
        At(5, "<Keyboard>/space", 1);
        At(5.1, "<Keyboard>/space", 0);
        Engine.RunUntil(5.3);
        Assert.Equal("MenuScene", Engine.SceneName);
    }
}
