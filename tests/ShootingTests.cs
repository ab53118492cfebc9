/*
 * Tests the player's gun in a LevelTest level: a Fire1 shot at a target with its point billboards,
 * the streak bonus on the fifth hit, emptying and reloading the magazine, and the iron-sight
 * animation. The ammo LEDs are read as the texture offset of the second material on the weapon's
 * renderer. Shots aimed at Sky hit nothing and count as misses.
 */
using Lorvirex;
using ScoringSystem;
using UnityEngine;
using Xunit;

public class ShootingTests : LevelTest
{
    /// <summary>
    /// Sky lies 40 m up, so shots aimed there meet none of the targets or colliders the level
    /// builds.
    /// </summary>
    static readonly Vector3 Sky = new Vector3(0, 40, 10);

    Vector2 Led()
    {
        // The LED state is the offset of _MainTex on material index 1, so each ammo count maps to
        // a position in that texture.
        return scene.weapon.GetComponent<Renderer>().materials[1].GetTextureOffset("_MainTex");
    }

    [Fact]
    public void Fire1ShotScoresTheTargetShowsItsBillboardsAndHidesIt()
    {
        PlayRound();
        Target_IsShot target = scene.targets[0];
        Target_3DTextBillboard points = target.pointsValueBillboard, bonus = target.bonusPointsValueBillboard;
        Assert.False(points.gameObject.activeSelf);

        scene.ShootAt(target.transform.position);

        Assert.Equal(10, Round.score);
        Assert.Equal(1, Round.streak);
        Assert.Equal(1, Round.shotsTaken);
        Assert.False(target.GetComponent<MeshRenderer>().enabled);
        Assert.False(target.GetComponent<BoxCollider>().enabled);
        Assert.Equal("+10", points.GetComponent<TextMesh>().text);
        Assert.Equal("+5", bonus.GetComponent<TextMesh>().text);
        // The billboard is detached from the target and raised more than 1 m above it, so it stays
        // visible after the target hides.
        Assert.Null(points.transform.parent);
        Assert.True(points.transform.position.y > target.transform.position.y + 1f);
        // The points billboard lasts longer than 0.6 s and is destroyed by 2.1 s.
        EngineHost.Run(0.6f);
        Assert.True(bonus == null);   // no bonus on a streak of one
        EngineHost.Run(1.5f);
        Assert.True(points == null);

        scene.ShootAt(Sky);
        Assert.Equal(0, Round.streak);
        Assert.Equal(2, Round.shotsTaken);
        // Two shots from a full magazine of 20 leave 18, which the right-hand indicator shows at
        // offset (0.2, 0).
        Assert.Equal(18, scene.weapon.ammo);
        Assert.Equal(new Vector2(0.2f, 0f).ToString(), Led().ToString());
        Assert.Empty(EngineHost.errors);
    }

    [Fact]
    public void FifthHitInARowPlaysTheBonusBillboardAndRemovesTheTarget()
    {
        // The added easy target is the one reached as targets[5]; targets 0 to 3 are shot first,
        // so it becomes the fifth hit in a row.
        PlayRound(extra: s => s.AddTarget(s.gameController.gameObject, ETargetType.ETT_Positive_Easy, new Vector3(-6, 1.5f, 10)));
        for (int i = 0; i < 4; i++)
        {
            scene.ShootAt(scene.targets[i].transform.position);
        }
        // The billboard reference is taken before the shot, so it can be checked after the target
        // is removed.
        Target_IsShot fifth = scene.targets[5];
        Target_3DTextBillboard bonus = fifth.bonusPointsValueBillboard;
        scene.ShootAt(fifth.transform.position);
        Assert.Equal(10 + 10 + 20 + 30 + 10 + 5, Round.score);

        EngineHost.Run(1f);
        Assert.True(bonus != null);
        Assert.True(bonus.transform.position.y > fifth.transform.position.y + 1f);
        EngineHost.Run(2.5f);
        Assert.True(bonus == null);
        Assert.False(fifth.gameObject.activeSelf);
        // Only the fifth target is removed, and targets hit earlier in the streak stay active.
        Assert.True(scene.targets[0].gameObject.activeSelf);
    }

    [Fact]
    public void HeldTriggerEmptiesTheGunAndReloadRefillsIt()
    {
        PlayRound();
        scene.weapon.barrelEnd.LookAt(Sky);
        EngineHost.Hold("Fire1");
        // Holding Fire1 for 3 s empties all 20 rounds, and trigger pulls on the empty gun add no
        // shots.
        EngineHost.Run(3f);
        EngineHost.Release("Fire1");
        Assert.Equal(20, Round.shotsTaken);
        Assert.Equal(0, scene.weapon.ammo);
        Assert.Equal(new Vector2(0.8f, 0.2f).ToString(), Led().ToString());

        // A negative Reload axis held for one frame starts the reload, and a shot tried during the
        // reload counts nothing.
        EngineHost.SetAxis("Reload", -1f);
        EngineHost.Step(0.02f);
        EngineHost.SetAxis("Reload", 0f);
        Assert.True(scene.weapon.isReloading);
        scene.weapon.TryToFireWeapon();
        Assert.Equal(20, Round.shotsTaken);

        EngineHost.Run(scene.weapon.reloadTime + 0.1f);
        Assert.False(scene.weapon.isReloading);
        Assert.Equal(20, scene.weapon.ammo);
        Assert.Equal(new Vector2(0.8f, 0f).ToString(), Led().ToString());
    }

    [Fact]
    public void LeftGunLedsFollowTheirOwnTable()
    {
        Play(extra: s =>
        {
            // The right-hand indicator is replaced by AmmoIndicatorLeft, whose LEDs show (0.8, 0)
            // after two shots where the right-hand one shows (0.2, 0).
            Object.DestroyImmediate(s.ammoIndicator);
            s.weapon.gameObject.AddComponent<AmmoIndicatorLeft>();
        });
        scene.ShootAt(Sky);
        scene.ShootAt(Sky);
        Assert.Equal(new Vector2(0.8f, 0f).ToString(), Led().ToString());
    }

    [Fact]
    public void IronSightButtonRaisesTheSightAndReleasingLowersIt()
    {
        PlayRound();
        AnimationState clip = scene.weapon.GetComponent<Animation>()["TO_SF_SMGIronSights_Anim"];
        IronSightScript sight = scene.weapon.GetComponent<IronSightScript>();
        // Before aiming, the sight clip runs backward at speed -1.
        Assert.Equal(-1f, clip.speed);

        EngineHost.Hold("IronSight");
        EngineHost.Step(0.02f);
        Assert.True(sight.ironSight);
        Assert.Equal(1f, clip.speed);
        Assert.Equal(0f, clip.time);

        // Releasing sets the speed to -1 and the time to the clip's length, so the sight plays
        // from its end back down.
        EngineHost.Release("IronSight");
        EngineHost.Run(0.2f);
        Assert.False(sight.ironSight);
        Assert.Equal(-1f, clip.speed);
        Assert.Equal(clip.length, clip.time);
    }
}
