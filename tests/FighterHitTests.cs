/*
 * Builds one fighter with an agent, an animator, a body collider, a child trigger holding the
 * attack collider, the action and control scripts, and sounds for hits and knockouts. A separate
 * trigger tagged HeroWeapon starts disabled. Swing turns it on for one frame and off for one
 * frame, so each swing makes exactly one entry into the fighter's collider. The test counts hit
 * points down through knockout and then times the recovery.
 */
using UnityEngine;
using UnityEngine.AI;
using Xunit;

/// <summary>Job 13, taking hits: a hero's weapon entering a fighter's collider.</summary>
public class FighterHitTests : Fresh
{
    [Fact]
    public void FifthHitKnocksOutAndTenSecondsLaterTheFighterIsBack()
    {
        NPCControl fighter = null;
        Collider weapon = null;
        Engine.RegisterScene("Hit", () =>
        {
            new GameObject("Heros");
            var go = new GameObject("Sentouin") { tag = "OtherSENTOUIN" };
            go.AddComponent<NavMeshAgent>();
            go.AddComponent<Animator>();
            go.AddComponent<BoxCollider>();
            var range = new GameObject("Range");
            range.transform.SetParent(go.transform, false);
            range.AddComponent<BoxCollider>().isTrigger = true;
            range.AddComponent<SENTOUINAttackCollider>();
            Engine.Set(go.AddComponent<NPCActions>(), "KnockoutSE", Sound(go));
            fighter = go.AddComponent<NPCControl>();
            Engine.Set(fighter, "HitSE", Sound(go));
            var sword = new GameObject("Weapon") { tag = "HeroWeapon" };
            weapon = sword.AddComponent<BoxCollider>();
            weapon.isTrigger = true;
            weapon.enabled = false;
            sword.AddComponent<HeroWeapon>();
        });
        Engine.Start("Hit");
        // One frame runs after the start so the scene is live before the first swing.
        Engine.Frame();
        void Swing() { weapon.enabled = true; Engine.Frame(); weapon.enabled = false; Engine.Frame(); }

        for (int hit = 1; hit <= 4; hit++) Swing();
        // Four hits take 10 down to 2, so each hit removes 2 points.
        Assert.Equal(2, fighter.HitPoint);
        Swing();
        Assert.Equal(0, fighter.HitPoint);
        Assert.True(fighter.KnockOut);
        // A sixth swing while knocked out leaves the hit points at 0.
        Swing();
        Assert.Equal(0, fighter.HitPoint);
        // Timing starts two frames after the knockout, so this check falls about 9.83 s into it
        // and the next one about 10.13 s in; the recovery must come between the two.
        Engine.RunUntil(Time.time + 9.8);
        Assert.True(fighter.KnockOut);
        Engine.RunUntil(Time.time + 0.3);
        Assert.False(fighter.KnockOut);
        Assert.Equal(10, fighter.HitPoint);
    }

    /// <summary>
    /// Adds an AudioSource with a one-unit clip to the owner, so the hit and knockout sounds have
    /// something to play.
    /// </summary>
    static AudioSource Sound(GameObject owner)
    {
        var source = owner.AddComponent<AudioSource>();
        source.clip = new AudioClip("hit", 1);
        return source;
    }
}
