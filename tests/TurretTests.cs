/*
 * Tests turrets in a LevelTest level whose player stands at the origin: bullets and damage zones
 * that cost points, waking on the trigger, turning and firing, the sprinkler sweep, burst rests,
 * the flame, potshot cycling, death once its targets are shot, and the alarm that enables turrets.
 * PlayWithTurret gives the player a damage effect and adds a gun turret at (6, 0, 3) facing +x
 * with two hard targets under its targetsParent. It lets each test change the turret in the setup
 * callback, then starts the round. The tests read playCount on turretShootingSound to count shots,
 * and the base Animator's isActive flag and call log to see when the turret is up.
 */
using System.Linq;
using Lorvirex;
using ScoringSystem;
using UnityEngine;
using Xunit;

public class TurretTests : LevelTest
{
    Behavior_Turret turret;
    Animator baseAnimator;
    PlayerDamagedEffect damage;

    static GameObject BulletPrefab()
    {
        // The bullet carries both the turret-hit script that charges the player and DestroyBullet,
        // so it is removed after it hits.
        GameObject bullet = Prefab("Bullet", typeof(Enemy_Turret_hitByBullet), typeof(DestroyBullet));
        Enemy_Turret_hitByBullet hit = bullet.GetComponent<Enemy_Turret_hitByBullet>();
        hit.TurretType = ETurretDamage.ETD_TurretBullet;
        // A layer mask of -1 has every bit set, so the bullet's hit checks take in all layers.
        hit.layerMask = -1;
        hit.impactEffect = Prefab("Impact");
        return bullet;
    }

    /// <summary>Adds the red visors and the "-N pts" billboard to the level's player.</summary>
    void AddDamageEffect(LevelScene s)
    {
        damage = s.player.AddComponent<PlayerDamagedEffect>();
        GameObject visor = new GameObject("Visor");
        visor.transform.SetParent(s.playerCamera.transform, false);
        visor.AddComponent<MeshRenderer>();
        visor.AddComponent<Player_FadeHitVisor>();
        // The visor starts inactive, so a hit shows up as the visor becoming active and a later
        // fade shows as it going inactive again.
        visor.SetActive(false);
        damage.damageVisorList = new[] { visor };
        GameObject anchor = new GameObject("Anchor");
        anchor.transform.SetParent(s.playerCamera.transform, false);
        anchor.transform.localPosition = new Vector3(0, 0, 1);
        damage.negativeBillboardAnchor = new[] { anchor };
        // The indicator prefab's clones are named "NegativePoints(Clone)", which is how the first
        // test finds the penalty text.
        GameObject indicator = Prefab("NegativePoints", typeof(TextMesh), typeof(Target_3DTextBillboard));
        damage.negativePointIndicatorPrefab = indicator.transform;
    }

    /// <summary>A turret 8 m in front of the start portal guarding two targets, as a level holds it.</summary>
    void AddTurret(LevelScene s, Behavior_Turret.TurretType type = Behavior_Turret.TurretType.gun)
    {
        turret = new GameObject("Turret").AddComponent<Behavior_Turret>();
        // A yaw of 90 makes the turret face +x, away from the player at the origin, so its turn
        // toward the player can be measured.
        turret.transform.position = new Vector3(6, 0, 3);
        turret.transform.rotation = Quaternion.Euler(0, 90, 0);
        turret.gameObject.AddComponent<AudioSource>();
        turret.audioSrc = turret.GetComponent<AudioSource>();
        turret.turretType = type;
        turret.followPlayerSpeed = 90f;
        turret.activateSound = new AudioClip("Activate", 1f);
        turret.deactivateSound = new AudioClip("Deactivate", 1f);
        var targets = new GameObject("Targets");
        turret.targetsParent = targets.transform;
        // Both hard targets sit straight above the turret, under targetsParent; shooting every
        // child of that parent is what kills the turret.
        s.AddTarget(targets, ETargetType.ETT_Positive_Hard, new Vector3(6, 2, 3));
        s.AddTarget(targets, ETargetType.ETT_Positive_Hard, new Vector3(6, 2.5f, 3));
        turret.turretGun = new GameObject("Gun").transform;
        turret.turretGun.SetParent(turret.transform, false);
        turret.turretGun.localPosition = new Vector3(0, 1, 0);
        turret.barrelEnd = new GameObject("BarrelEnd").transform;
        turret.barrelEnd.SetParent(turret.turretGun, false);
        turret.barrelEnd.localPosition = new Vector3(0, 0, 1f);
        turret.turretBaseAnimationObject = new GameObject("Base");
        baseAnimator = turret.turretBaseAnimationObject.AddComponent<Animator>();
        turret.turretGunAnimationObject = turret.turretGun.gameObject;
        turret.turretGun.gameObject.AddComponent<Animator>();
        turret.bulletPrefab = BulletPrefab();
        turret.flameObject = new GameObject("Flame");
        turret.flameObject.transform.SetParent(turret.turretGun, false);
        turret.flameObject.AddComponent<BoxCollider>();
        turret.flameObject.AddComponent<ParticleSystem>();
        // The flame object starts inactive and is lit only when a flame turret fires.
        turret.flameObject.SetActive(false);
        turret.muzzleFlash = new GameObject("MuzzleFlash");
        turret.muzzleFlash.SetActive(false);
        turret.turretExplosion = Prefab("Explosion");
        turret.turretShootingSound = new GameObject("ShootingSound").AddComponent<AudioSource>();
    }

    void PlayWithTurret(System.Action<LevelScene> more = null)
    {
        PlayRound(extra: s =>
        {
            AddDamageEffect(s);
            AddTurret(s);
            more?.Invoke(s);
        });
        // The player is placed at the origin after setup, so the turret's distance and turn
        // direction are the same in every test.
        scene.player.transform.position = Vector3.zero;
    }

    /// <summary>Sends the turret's trigger the player's contact, as physics does when the player walks in or out.</summary>
    void PlayerTrigger(string message) { EngineHost.SendTrigger(turret.gameObject, message, scene.player.GetComponent<BoxCollider>()); }

    [Fact]
    public void TurretBulletHittingThePlayerCostsPointsAndShowsTheVisorAndPenalty()
    {
        PlayWithTurret();
        Hit(ETargetType.ETT_Positive_Easy);
        // The bullet appears 3 m in front of the player at 0.5 m height, facing -z toward the
        // player, and hits within 0.3 s.
        GameObject bullet = Object.Instantiate(turret.bulletPrefab, scene.player.transform.position + new Vector3(0, 0.5f, 3), Quaternion.LookRotation(-Vector3.forward));
        EngineHost.Run(0.3f);

        Assert.True(bullet == null);
        // The easy hit's 10 minus the bullet's 3 leaves 7, and the penalty billboard shows the
        // same 3.
        Assert.Equal(7, Round.score);
        Assert.Equal(1, Round.hitsFromTurret);
        Assert.True(damage.damageVisorList[0].activeSelf);
        TextMesh penalty = Object.FindObjectsOfType<TextMesh>().Single(t => t.name == "NegativePoints(Clone)");
        Assert.Equal("-3 pts", penalty.text);
        EngineHost.Run(0.5f);
        Assert.False(damage.damageVisorList[0].activeSelf);
        Assert.Empty(EngineHost.errors);
    }

    [Fact]
    public void DamageZoneCostsPointsAtMostOncePerTickWhileThePlayerStaysInIt()
    {
        Behavior_TurretDPS zone = null;
        PlayWithTurret(s =>
        {
            zone = new GameObject("FlameZone").AddComponent<Behavior_TurretDPS>();
            zone.turretType = ETurretDamage.ETD_TurretFlame;
        });
        Hit(ETargetType.ETT_Positive_Medium);
        // Seventy-five frames of 0.02 s make 1.5 s of contact, yet only two charges of 3 arrive,
        // which takes the medium hit's 20 down to 14.
        for (int i = 0; i < 75; i++)
        {
            EngineHost.Step(0.02f);
            EngineHost.SendTrigger(zone.gameObject, "OnTriggerStay", scene.player.GetComponent<BoxCollider>());
        }
        Assert.Equal(2, Round.hitsFromTurret);
        Assert.Equal(20 - 6, Round.score);
    }

    [Fact]
    public void TriggerWakesTheTurretWhichTurnsToThePlayerAndFiresAtItsRate()
    {
        PlayWithTurret();
        PlayerTrigger("OnTriggerEnter");
        // Entering the trigger sets isActive and loads activateSound at once, but no shot is fired
        // in the first 1.1 s while the turret powers up.
        Assert.True(baseAnimator.GetBool("isActive"));
        Assert.Equal(turret.activateSound, turret.audioSrc.clip);
        EngineHost.Run(1.1f);
        Assert.Equal(0, turret.turretShootingSound.playCount);

        EngineHost.Run(3f);
        // With height ignored, a dot product of at least 0.99 means the turret's forward lies
        // within about 8 degrees of the direction to the player.
        Vector3 toPlayer = scene.player.transform.position - turret.transform.position;
        toPlayer.y = 0;
        Assert.InRange(Vector3.Dot(turret.transform.forward, toPlayer.normalized), 0.99f, 1.01f);
        Assert.InRange(turret.turretShootingSound.playCount, 3, 5);
        Assert.True(Round.hitsFromTurret > 0);

        // Leaving the trigger stops the firing at once and lowers the base.
        PlayerTrigger("OnTriggerExit");
        int shots = turret.turretShootingSound.playCount;
        EngineHost.Run(2f);
        Assert.Equal(shots, turret.turretShootingSound.playCount);
        Assert.False(baseAnimator.GetBool("isActive"));
    }

    [Fact]
    public void TurretLeftWhilePoweringUpStaysDown()
    {
        PlayWithTurret();
        PlayerTrigger("OnTriggerEnter");
        // Leaving 0.5 s after waking, inside the power-up, means the turret never fires and stays
        // down.
        EngineHost.Run(0.5f);
        PlayerTrigger("OnTriggerExit");
        EngineHost.Run(3f);
        Assert.Equal(0, turret.turretShootingSound.playCount);
        Assert.False(baseAnimator.GetBool("isActive"));
    }

    [Fact]
    public void SprinklerSweepsItsArcAndTurnsBackAtItsBounds()
    {
        PlayWithTurret(s =>
        {
            // A 90-degree arc around the starting yaw of 90 bounds the sweep to 45 through 135
            // degrees. At 45 degrees per second one pass takes 2 s, so 400 frames of 0.02 s reach
            // both ends several times.
            turret.targettingMode = Behavior_Turret.TargettingMode.sprinkler;
            turret.sprinklerFiringArcAngle = 90f;
            turret.sprinklerRotationSpeed = 45f;
        });
        turret.ActivateTurret();
        EngineHost.Run(1.2f);
        // The extremes start outside the range so that the first sampled yaw sets both of them.
        float min = 360f, max = 0f;
        for (int i = 0; i < 400; i++)
        {
            EngineHost.Step(0.02f);
            float yaw = turret.transform.eulerAngles.y;
            min = Mathf.Min(min, yaw);
            max = Mathf.Max(max, yaw);
        }
        Assert.InRange(max, 134f, 136.5f);
        Assert.InRange(min, 43.5f, 46f);
    }

    [Fact]
    public void BurstModeRestsAfterEachBurst()
    {
        PlayWithTurret(s =>
        {
            turret.firingMode = Behavior_Turret.FiringMode.burst;
            turret.fireRate = 0.2f;
            turret.burstNumBullets = 3;
            turret.burstCooldownTime = 2f;
        });
        turret.ActivateTurret();
        // After 1.3 s of power-up, a burst of 3 shots at 0.2 s apart is done within 1 s. The next
        // 1.2 s falls inside the 2 s cooldown with no shots, and 2 s later the second burst has
        // brought the count to 6.
        EngineHost.Run(1.3f);
        Assert.False(turret.GetComponent<AudioSource>().loop);
        EngineHost.Run(1f);
        Assert.Equal(3, turret.turretShootingSound.playCount);
        EngineHost.Run(1.2f);
        Assert.Equal(3, turret.turretShootingSound.playCount);
        EngineHost.Run(2f);
        Assert.Equal(6, turret.turretShootingSound.playCount);
    }

    [Fact]
    public void FlameTurretLightsItsFlameAndPutsItOutWhenItPowersDown()
    {
        PlayWithTurret(s => turret.turretType = Behavior_Turret.TurretType.flame);
        turret.ActivateTurret();
        // Activation tells the gun's animator that this is a flame turret before any firing.
        Assert.True(turret.turretGun.GetComponent<Animator>().GetBool("isFlameTurret"));
        EngineHost.Run(1.3f);
        Assert.True(turret.flameObject.activeSelf);

        // Within one fireRate of powering down, the flame's collider and particle emission are off
        // while the flame object stays active.
        turret.DeactivateTurret(false);
        EngineHost.Run(turret.fireRate + 0.05f);
        Assert.False(turret.flameObject.GetComponent<BoxCollider>().enabled);
        Assert.False(turret.flameObject.GetComponent<ParticleSystem>().emission.enabled);
        // A second later the flame object is inactive, and its collider and emission are back on.
        EngineHost.Run(1f);
        Assert.False(turret.flameObject.activeSelf);
        Assert.True(turret.flameObject.GetComponent<BoxCollider>().enabled);
        Assert.True(turret.flameObject.GetComponent<ParticleSystem>().emission.enabled);
    }

    [Fact]
    public void PotshotTurretGoesUpAndDownUntilItDies()
    {
        PlayWithTurret(s =>
        {
            turret.potshotEnabled = true;
            turret.potshotUpTime = 1f;
            turret.potshotDownTime = 1f;
        });
        PlayerTrigger("OnTriggerEnter");
        EngineHost.Run(1.1f);
        Assert.Equal(0, turret.turretShootingSound.playCount);
        EngineHost.Run(0.9f);
        Assert.True(baseAnimator.GetBool("isActive"));
        EngineHost.Run(4f);
        // Over about 6 s with 1 s up and 1 s down, isActive is set true 3 or 4 times and false 2
        // or 3 times.
        Assert.InRange(baseAnimator.calls.Count(c => c == "bool:isActive=True"), 3, 4);
        Assert.InRange(baseAnimator.calls.Count(c => c == "bool:isActive=False"), 2, 3);
    }

    [Fact]
    public void TurretExplodesOnceItsTargetsAreShotAndStaysDead()
    {
        PlayWithTurret();
        turret.ActivateTurret();
        EngineHost.Run(1.3f);
        foreach (Target_IsShot target in turret.targetsParent.GetComponentsInChildren<Target_IsShot>())
        {
            scene.ShootAt(target.transform.position);
        }
        // Shooting both targets kills the turret and spawns a single explosion clone.
        Assert.False(turret.GetAlive());
        Assert.Equal(1, Clones("Explosion"));
        // A dead turret ignores ActivateTurret, stays down and makes no second explosion.
        turret.ActivateTurret();
        EngineHost.Run(2f);
        Assert.False(baseAnimator.GetBool("isActive"));
        Assert.Equal(1, Clones("Explosion"));
    }

    [Fact]
    public void AlarmTriggerTurnsOnItsTurretsAfterTheDelayAndLaserAndColliderFollow()
    {
        CreateTurret create = null;
        Behavior_TurretLaser laser = null;
        DisableCollider blocker = null;
        PlayWithTurret(s =>
        {
            // The turret starts inactive, so the alarm's effect shows as the turret object
            // becoming active.
            turret.gameObject.SetActive(false);
            create = new GameObject("Alarm").AddComponent<CreateTurret>();
            create.gameObject.AddComponent<AudioSource>();
            create.turrets = new[] { turret.gameObject };
            create.TurretDelay = 2f;
            laser = turret.turretGun.gameObject.AddComponent<Behavior_TurretLaser>();
            laser.laserBeam = new GameObject("Beam");
            blocker = new GameObject("Blocker").AddComponent<DisableCollider>();
            blocker.gameObject.AddComponent<BoxCollider>();
            blocker.turret = turret.gameObject;
        });
        // With its turret inactive, the blocker's collider is off after setup.
        Assert.False(blocker.GetComponent<BoxCollider>().enabled);
        EngineHost.SendTrigger(create.gameObject, "OnTriggerEnter", scene.player.GetComponent<BoxCollider>());
        // The alarm sound plays on entry, and the turret becomes active between 1.9 and 2.1 s
        // later, matching TurretDelay of 2.
        Assert.Equal(1, create.GetComponent<AudioSource>().playCount);
        EngineHost.Run(1.9f);
        Assert.False(turret.gameObject.activeSelf);
        EngineHost.Run(0.2f);
        Assert.True(turret.gameObject.activeSelf);
        // The laser beam stays off when the turret comes on and turns on only when Activate is
        // called.
        Assert.False(laser.laserBeam.activeSelf);
        laser.Activate();
        Assert.True(laser.laserBeam.activeSelf);
    }
}
