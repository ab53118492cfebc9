/*
 * Drives gameplay scripts through a simulated engine host and checks what they do. Each test
 * builds a small scene, advances simulated time with EngineHost.Step or Run, sends trigger
 * messages, and then asserts on positions, active flags, recorded animator calls, sound play
 * counts and the number of spawned clones. A target is knocked down by disabling its MeshRenderer
 * through Hide. The watching scripts react on the following steps. Any test that calls Enter must
 * build the player rig first, because Enter sends the rig's body as the collider that entered.
 */
using System.Linq;
using ScoringSystem;
using UnityEngine;
using Xunit;

/// <summary>Drones, power nodes, the flame projector, trigger zones, death detectors, target groups, barriers, shields and lifts.</summary>
public class MechanicsTests : EngineTest
{
    /// <summary>
    /// Set by tests that use Enter. Enter reads rig.body, so calling it before PlayerRig.Build
    /// fails on a null rig.
    /// </summary>
    PlayerRig rig;

    /// <summary>
    /// Returns the game object that carries the renderer, so tests can put it in a script's target
    /// array and later Hide it.
    /// </summary>
    static GameObject Target(string name, Vector3 position = default(Vector3), GameObject parent = null)
    {
        MeshRenderer mesh = Make<MeshRenderer>(name, parent);
        mesh.transform.position = position;
        return mesh.gameObject;
    }

    /// <summary>
    /// Disabling the renderer is the only way these tests take a target down. Scripts watching the
    /// target see the change on a later step, not at once.
    /// </summary>
    static void Hide(GameObject target) { target.GetComponent<MeshRenderer>().enabled = false; }

    /// <summary>
    /// The other collider is the player rig's body, so scripts that react only to the player
    /// respond to this call.
    /// </summary>
    void Enter(Component trigger) { EngineHost.SendTrigger(trigger.gameObject, "OnTriggerEnter", rig.body); }

    /// <summary>A turret without targets to guard, enough for scripts that wake or watch it.</summary>
    static Behavior_Turret Turret(string name)
    {
        Behavior_Turret turret = Make<Behavior_Turret>(name);
        turret.gameObject.AddComponent<AudioSource>();
        turret.audioSrc = turret.GetComponent<AudioSource>();
        turret.targetsParent = new GameObject("Targets").transform;
        turret.turretGun = new GameObject("Gun").transform;
        // The gun carries an Animator so tests can inspect its recorded calls list.
        turret.turretGun.gameObject.AddComponent<Animator>();
        turret.turretGunAnimationObject = turret.turretGun.gameObject;
        // Base and gun animation objects point at the same object, so every call made through
        // either one lands on the single gun Animator.
        turret.turretBaseAnimationObject = turret.turretGun.gameObject;
        turret.turretExplosion = Prefab("TurretExplosion");
        turret.flameObject = new GameObject("Flame");
        turret.flameObject.SetActive(false);
        return turret;
    }

    [Fact]
    public void DronePatrolsItsNodesOnceActivatedAndDiesWithItsTurret()
    {
        rig = PlayerRig.Build();
        Behavior_TurretDrone drone = Make<Behavior_TurretDrone>("Drone");
        Behavior_Patrol patrol = drone.gameObject.AddComponent<Behavior_Patrol>();
        patrol.nodesParent = new GameObject("Nodes").transform;
        patrol.nodesParent.position = new Vector3(0, 5, 0);
        PlayerRig.Child("Node 1", patrol.nodesParent.gameObject).transform.position = new Vector3(4, 5, 0);
        drone.turret = Turret("DroneTurret").gameObject;
        drone.turret.transform.SetParent(drone.transform, false);
        drone.explosion = Prefab("DroneExplosion");
        EngineHost.Run(0.1f);
        // The patrol stays disabled until the drone is activated.
        Assert.False(patrol.enabled);

        drone.Activate();
        // Starting from y 0, the drone climbs to the height of nodesParent, which is 5, within 1.8
        // s of Activate.
        EngineHost.Run(1.8f);
        Assert.InRange(drone.transform.position.y, 4.9f, 5.01f);
        // farthest records the largest x reached. nearestBack starts recording only after the
        // drone has reached the node at x 4, so it measures how far the drone comes back toward
        // nodesParent at x 0.
        float farthest = 0f, nearestBack = 4f;
        // 250 steps of 0.02 s give 5 s of patrol.
        for (int i = 0; i < 250; i++)
        {
            EngineHost.Step(0.02f);
            farthest = Mathf.Max(farthest, drone.transform.position.x);
            if (farthest > 3.9f)
            {
                nearestBack = Mathf.Min(nearestBack, drone.transform.position.x);
            }
        }
        Assert.InRange(farthest, 3.9f, 4.01f);
        Assert.InRange(nearestBack, -0.01f, 0.1f);
        // By this point the test expects the nodes parent to read as null, which means it has been
        // destroyed.
        Assert.True(patrol.nodesParent == null);

        // Deactivating the turret that is the drone's child destroys the drone within one step and
        // spawns exactly one drone explosion.
        drone.turret.GetComponent<Behavior_Turret>().DeactivateTurret(true);
        EngineHost.Step(0.02f);
        Assert.True(drone == null);
        Assert.Equal(1, Clones("DroneExplosion"));
    }

    [Fact]
    public void DroneLaunchFliesTheDroneToItsPointAndBackOnTheNextEntry()
    {
        rig = PlayerRig.Build();
        DroneLaunch launch = Make<DroneLaunch>("Launch");
        launch.Drone = new GameObject("Drone");
        launch.Go_To = new GameObject("Up");
        launch.Go_To.transform.position = new Vector3(0, 6, 0);
        launch.Speed = 3f;
        EngineHost.Step(0.02f);
        Enter(launch);
        // At Speed 3 the drone has risen about 3 units after 1 s, halfway to the target at y 6.
        EngineHost.Run(1f);
        Assert.InRange(launch.Drone.transform.position.y, 2.9f, 3.1f);
        // Two more seconds cover the remaining 3 units. The drone stops at 6 and does not
        // overshoot.
        EngineHost.Run(2f);
        Assert.InRange(launch.Drone.transform.position.y, 5.9f, 6f);
        // A second entry sends the drone back. Six units at 3 per second take 2 s, so 2.5 s leaves
        // it back near its start at y 0.
        Enter(launch);
        EngineHost.Run(2.5f);
        Assert.InRange(launch.Drone.transform.position.y, 0f, 0.1f);
    }

    [Fact]
    public void PowerNodeGoesDownWithItsTargetsAndTakesItsPoweredObjectsWithIt()
    {
        Power_Node node = Make<Power_Node>("Node");
        node.turretExplosion = Prefab("NodeExplosion").transform;
        GameObject[] targets = { Target("T1", Vector3.zero, node.gameObject), Target("T2", Vector3.zero, node.gameObject) };
        // Both Target_IsShot components are disabled. The first target is downed only by hiding
        // its renderer.
        targets[0].AddComponent<Target_IsShot>().enabled = false;
        targets[1].AddComponent<Target_IsShot>().targetType = ETargetType.ETT_Negative_Any;
        targets[1].GetComponent<Target_IsShot>().enabled = false;
        Node_Powered powered = Make<Node_Powered>("Powered");
        powered.Power_Node = node.gameObject;
        powered.explosionPrefab = Prefab("PoweredExplosion").transform;
        MeshRenderer lamp = Make<MeshRenderer>("Lamp", powered.gameObject);
        EngineHost.Step(0.02f);
        Assert.True(node.gameObject.activeSelf);
        // Hiding only the positive target is enough to bring the node down. The ETT_Negative_Any
        // target stays visible throughout.
        Hide(targets[0]);
        EngineHost.Step(0.02f);
        // The node needs two steps to go down after the target is hidden.
        EngineHost.Step(0.02f);
        Assert.False(node.gameObject.activeSelf);
        // The powered object goes down with its node: it deactivates, its child lamp's renderer is
        // disabled, and each object spawns one explosion.
        Assert.False(powered.gameObject.activeSelf);
        Assert.False(lamp.enabled);
        Assert.Equal(1, Clones("NodeExplosion"));
        Assert.Equal(1, Clones("PoweredExplosion"));
    }

    [Fact]
    public void FlameProjectorFiresForItsDurationThenRestsAndRepeats()
    {
        Enemy_Projector_Flame projector = Make<Enemy_Projector_Flame>("Projector");
        projector.targetFlame = new GameObject("Flame");
        projector.targetFlame.SetActive(false);
        projector.startDelay = 1f;
        projector.duration = 2f;
        projector.repeatRate = 1f;
        projector.flamethrowerOnOffAudioSource = Make<AudioSource>("OnOff");
        projector.flamethrowerFlamingAudioSource = Make<AudioSource>("Flaming");
        projector.flamethrowerOnAudioClip = new AudioClip("On", 0.5f);
        projector.flamethrowerOffAudioClip = new AudioClip("Off", 0.5f);
        projector.flameEffect = Make<ParticleSystem>("FlameEffect");
        projector.heatEffect = Make<ParticleSystem>("HeatEffect");
        // The timeline is: flame on at startDelay 1 s, off at 1 + duration 2 = 3 s, and on again
        // repeatRate 1 s later at 4 s. The checks at 0.9, 1.1, 3.1 and 4.1 s fall just either side
        // of those moments.
        EngineHost.Run(0.9f);
        Assert.False(projector.targetFlame.activeSelf);
        EngineHost.Run(0.2f);
        Assert.True(projector.targetFlame.activeSelf);
        Assert.True(projector.flameEffect.isPlaying);
        EngineHost.Run(2f);
        Assert.False(projector.targetFlame.activeSelf);
        // When the flame shuts off, the on/off source is left holding the off clip.
        Assert.Equal(projector.flamethrowerOffAudioClip, projector.flamethrowerOnOffAudioSource.clip);
        EngineHost.Run(1f);
        Assert.True(projector.targetFlame.activeSelf);
        // The second firing plays the flame effect again, making two plays in all.
        Assert.Equal(2, projector.flameEffect.playCount);
    }

    [Fact]
    public void TriggerZoneActsOnItsObjectsAfterItsDelayOnceAndOnlyForItsTag()
    {
        rig = PlayerRig.Build();
        Behavior_TriggerZone zone = Make<Behavior_TriggerZone>("Zone");
        zone.delayTime = 1f;
        zone.activateOnlyOnce = true;
        Behavior_Door door = Make<Behavior_Door>("Door");
        door.moveTarget = new GameObject("Open").transform;
        door.moveTarget.position = new Vector3(0, 3, 0);
        door.moveTime = 1f;
        Behavior_OscillateMovement mover = Make<Behavior_OscillateMovement>("Mover");
        mover.activateOnStart = false;
        mover.moveTarget = new GameObject("MoverTarget").transform;
        mover.moveTarget.position = new Vector3(10, 0, 0);
        Behavior_TurretLaser laser = Make<Behavior_TurretLaser>("Laser");
        laser.laserBeam = new GameObject("Beam");
        // The zone reacts differently to each of its objects. It opens the door, starts the mover
        // (which has activateOnStart cleared) and switches on the laser beam.
        zone.objects = new[] { door.gameObject, mover.gameObject, laser.gameObject };
        EngineHost.Step(0.02f);

        // A collider that is not the player's body has no effect. Only the player's entry on the
        // next line starts the timer.
        EngineHost.SendTrigger(zone.gameObject, "OnTriggerEnter", Make<BoxCollider>("Crate"));
        Enter(zone);
        // delayTime is 1 s, so the beam is still off at 0.9 s and on at 1.1 s.
        EngineHost.Run(0.9f);
        Assert.False(laser.laserBeam.activeSelf);
        EngineHost.Run(0.2f);
        Assert.True(laser.laserBeam.activeSelf);
        EngineHost.Run(1.5f);
        // The door needs a further moveTime of 1 s to reach y 3. The mover has passed x 1 by then.
        Assert.Equal(3f, door.transform.position.y, 1);
        Assert.True(mover.transform.position.x > 1f);

        // This entry has activationTrigger cleared and activateOnlyOnce set, so it must not switch
        // the laser beam back off.
        zone.activationTrigger = false;
        Enter(zone);
        EngineHost.Run(1.5f);
        Assert.True(laser.laserBeam.activeSelf);
    }

    [Fact]
    public void DeathDetectorsReactOnceWhatTheyWatchIsDead()
    {
        rig = PlayerRig.Build();
        Behavior_Turret turret = Turret("Turret");
        Behavior_DetectDeath turretDeath = Make<Behavior_DetectDeath>("TurretDeath");
        turretDeath.objectsListeningTo = new[] { turret.gameObject };
        GameObject wall = new GameObject("Wall");
        Optimization_LoadObjects unload = Make<Optimization_LoadObjects>("Unload");
        unload.action = Optimization_LoadObjects.Action.SetInactive;
        unload.objects = new[] { wall };
        Behavior_Turret guard = Turret("Guard");
        // The turret's death both unloads the wall, through SetInactive, and affects the guard
        // turret, after delayTime of 0.5 s.
        turretDeath.objectsThatReact = new[] { unload.gameObject, guard.gameObject };
        turretDeath.delayTime = 0.5f;

        GameObject[] targets = { Target("T1"), Target("T2") };
        Behavior_DetectTargetDeath targetDeath = Make<Behavior_DetectTargetDeath>("TargetDeath");
        targetDeath.targetsListeningTo = targets;
        Behavior_TurretLaser laser = Make<Behavior_TurretLaser>("Laser");
        laser.laserBeam = new GameObject("Beam");
        // The laser starts inactive. The target-death detector activates it once every target it
        // watches is down.
        laser.gameObject.SetActive(false);
        targetDeath.objectsThatReact = new[] { laser.gameObject };
        EngineHost.Run(0.1f);

        turret.DeactivateTurret(true);
        // At 0.4 s after the death, the 0.5 s delay has not yet passed and the wall is still
        // active. At 0.6 s it has been set inactive.
        EngineHost.Run(0.4f);
        Assert.True(wall.activeSelf);
        EngineHost.Run(0.2f);
        Assert.False(wall.activeSelf);
        EngineHost.Step(0.02f);
        // The detector destroys itself after reacting, so it reacts only once.
        Assert.True(turretDeath == null);
        // Base and gun share one Animator, so this count covers every isActive true call made
        // through either animation object.
        Assert.Equal(2, guard.turretGun.GetComponent<Animator>().calls.Count(c => c == "bool:isActive=True"));

        Hide(targets[0]);
        EngineHost.Run(0.1f);
        // With one of two targets down, the laser stays off. It switches on only once both are
        // hidden.
        Assert.False(laser.gameObject.activeSelf);
        Hide(targets[1]);
        EngineHost.Run(0.1f);
        Assert.True(laser.gameObject.activeSelf);
    }

    [Fact]
    public void LoadObjectsAndSetActiveTriggersSwitchTheirObjectsOnFirstEntry()
    {
        rig = PlayerRig.Build();
        GameObject room = new GameObject("Room");
        room.SetActive(false);
        Optimization_LoadObjects load = Make<Optimization_LoadObjects>("Load");
        // The null entry is skipped, and the room is still activated.
        load.objects = new[] { room, null };
        GameObject debris = new GameObject("Debris");
        Optimization_LoadObjects clear = Make<Optimization_LoadObjects>("Clear");
        clear.action = Optimization_LoadObjects.Action.Destroy;
        clear.objects = new[] { debris };
        GameObject lamp = new GameObject("Lamp");
        Optimization_SetActive setActive = Make<Optimization_SetActive>("SetActive");
        setActive.objects = new[] { lamp };
        EngineHost.Step(0.02f);

        Enter(load);
        Enter(clear);
        Enter(setActive);
        // The Destroy action takes effect by the end of the step. The default action activates the
        // room, and setActive's default leaves the lamp inactive.
        EngineHost.Step(0.02f);
        Assert.True(room.activeSelf);
        Assert.True(debris == null);
        Assert.False(lamp.activeSelf);

        // After the room is reset and setActive is flipped to true, repeated entries change
        // nothing, because both triggers act only on the first entry.
        room.SetActive(false);
        setActive.setActive = true;
        Enter(load);
        Enter(setActive);
        Assert.False(room.activeSelf);
        Assert.False(lamp.activeSelf);
        // Calling Activate directly still applies the action after the trigger has been used.
        load.Activate();
        Assert.True(room.activeSelf);
    }

    [Fact]
    public void TargetGroupsAnimateInAndOutAndWakeTheNextGroupOnceAllAreHit()
    {
        LevelScene scene = LevelScene.Load();
        GameObject firstGroup = new GameObject("Group A"), secondGroup = new GameObject("Group B");
        Target_Animation first = firstGroup.AddComponent<Target_Animation>();
        Animator firstAnimator = firstGroup.AddComponent<Animator>();
        first.childTargets = new[] { scene.AddTarget(firstGroup, ETargetType.ETT_Positive_Easy, new Vector3(-1, 1.5f, 8)).gameObject, scene.AddTarget(firstGroup, ETargetType.ETT_Positive_Easy, new Vector3(1, 1.5f, 8)).gameObject };
        Target_Animation second = secondGroup.AddComponent<Target_Animation>();
        Animator secondAnimator = secondGroup.AddComponent<Animator>();
        // A group that is inactive on start gets no animator trigger, and its target's
        // Target_IsShot is disabled.
        second.activeOnStart = false;
        second.childTargets = new[] { scene.AddTarget(secondGroup, ETargetType.ETT_Positive_Medium, new Vector3(0, 1.5f, 16)).gameObject };
        Target_GroupReact react = firstGroup.AddComponent<Target_GroupReact>();
        // The react component watches the first group's children and wakes the second group.
        react.targetsListeningTo = first.childTargets;
        react.targetsToReact = new[] { secondGroup };
        EngineHost.Run(0.1f);
        Assert.Equal(new[] { "trigger:Activate" }, firstAnimator.calls);
        Assert.Empty(secondAnimator.calls);
        Assert.False(second.childTargets[0].GetComponent<Target_IsShot>().enabled);

        // Shots are fired only after the player has entered the start portal.
        scene.Enter(scene.startPortal);
        scene.ShootAt(first.childTargets[0].transform.position);
        // One hit out of two leaves the group active. The second hit sends Deactivate, triggers
        // Activate on the next group and enables that group's target.
        Assert.True(first.isActive);
        scene.ShootAt(first.childTargets[1].transform.position);
        Assert.False(first.isActive);
        Assert.Equal(new[] { "trigger:Activate", "trigger:Deactivate" }, firstAnimator.calls);
        Assert.Equal(new[] { "trigger:Activate" }, secondAnimator.calls);
        Assert.True(second.childTargets[0].GetComponent<Target_IsShot>().enabled);
        // A cleared group stays inactive even when ActivateTarget is called again.
        first.ActivateTarget();
        Assert.False(first.isActive);
    }

    [Fact]
    public void InfiniteTargetsRespawnOnceAllAreHitAndOpenTheBarrierOnce()
    {
        LevelScene scene = LevelScene.Load();
        GameObject prefab = EngineHost.MakePrefab(new GameObject("InfiniteTarget"));
        Target_IsShot shot = scene.AddTarget(prefab, ETargetType.ETT_Positive_Easy, Vector3.zero);
        // The prefab's own target is dropped from the scene's list. Only the spawned copies are
        // shot.
        scene.targets.Remove(shot);
        Target_InfiniteTarget infinite = new GameObject("Infinite").AddComponent<Target_InfiniteTarget>();
        infinite.newTarget = prefab;
        infinite.targetSpawnLocation = new[] { new GameObject("Spawn A").transform, new GameObject("Spawn B").transform };
        infinite.targetSpawnLocation[0].position = new Vector3(-2, 1.5f, 9);
        infinite.targetSpawnLocation[1].position = new Vector3(2, 1.5f, 9);
        infinite.delayTime = 1f;
        Behavior_Door barrier = new GameObject("Barrier").AddComponent<Behavior_Door>();
        barrier.moveTarget = new GameObject("BarrierOpen").transform;
        barrier.moveTarget.position = new Vector3(0, 5, 0);
        infinite.barrierToMove = barrier.gameObject;
        EngineHost.Run(0.1f);
        scene.Enter(scene.startPortal);
        // Entering the portal fills targetsListeningTo with one spawned target per spawn location.
        // The clone keeps references to this first set.
        GameObject[] firstSet = (GameObject[])infinite.targetsListeningTo.Clone();
        // Spawned targets are not destroyed when hit.
        Assert.False(firstSet[0].GetComponentInChildren<Target_IsShot>().destroyOnHit);

        scene.ShootAt(infinite.targetSpawnLocation[0].position);
        // After one hit of two and a 5 s wait, the first set is still in place. No respawn happens
        // until every target is hit.
        EngineHost.Run(5f);
        Assert.Same(firstSet[0], infinite.targetsListeningTo[0]);
        scene.ShootAt(infinite.targetSpawnLocation[1].position);
        // One delayTime after the second hit, both originals are destroyed and a fresh, visible
        // set has taken their place.
        EngineHost.Run(1f);
        Assert.True(firstSet[0] == null && firstSet[1] == null);
        Assert.True(infinite.targetsListeningTo[0].GetComponentInChildren<MeshRenderer>().enabled);
        // Two Easy hits total 20 points.
        Assert.Equal(20, scene.playerData.GetRoundStats().score);
        EngineHost.Run(3f);
        // The barrier door moves up to y 5 and is there within the next 3 s.
        Assert.Equal(5f, barrier.transform.position.y, 1);
    }

    [Fact]
    public void TimedTargetsRiseAndFallInTurn()
    {
        Behavior_TimedTarget timed = Make<Behavior_TimedTarget>("Posters");
        timed.transform.position = new Vector3(5, 3, 0);
        // The first poster starts at local y 2 and the second at 0.
        Transform first = PlayerRig.Child("First", timed.gameObject).transform, second = PlayerRig.Child("Second", timed.gameObject).transform;
        first.localPosition = new Vector3(0, 2, 0);
        second.localPosition = new Vector3(0, 0, 0);
        timed.targets = new[] { first, second };
        timed.normalTarget = Target("Normal");
        timed.startDelay = 1f;
        EngineHost.Run(0.5f);
        // During the start delay the first poster has already been lowered to 0.
        Assert.Equal(Vector3.zero, first.localPosition);
        // After startDelay, moveTime and some slack, the first poster is up at y 2 while the
        // second stays down.
        EngineHost.Run(0.5f + timed.moveTime + 0.15f);
        Assert.Equal(2f, first.localPosition.y, 1);
        Assert.Equal(0f, second.localPosition.y);
        // After upTime and moveTime, the first poster drops back to 0. After downTime and
        // moveTime, the second poster rises.
        EngineHost.Run(timed.upTime + timed.moveTime + 0.2f);
        Assert.Equal(0f, first.localPosition.y, 1);
        EngineHost.Run(timed.downTime + timed.moveTime + 0.2f);
        Assert.Equal(2f, second.localPosition.y, 1);
        // Hiding the normal target freezes the cycle, so the second poster's height stays the same
        // for 2 s.
        Hide(timed.normalTarget);
        float y = second.localPosition.y;
        EngineHost.Run(2f);
        Assert.Equal(y, second.localPosition.y);
    }

    [Fact]
    public void BarrierLightAndLiftReactOnceTheirTargetsAreDown()
    {
        rig = PlayerRig.Build();
        GameObject[] targets = { Target("T1"), Target("T2") };
        RemoveBarrierLoop barrier = Make<RemoveBarrierLoop>("Barrier");
        barrier.targets = targets;
        MeshRenderer barrierMesh = Make<MeshRenderer>("Mesh", barrier.gameObject);
        BoxCollider barrierCollider = barrierMesh.gameObject.AddComponent<BoxCollider>();
        Behavior_LightReact light = Make<Behavior_LightReact>("Light");
        light.gameObject.AddComponent<MeshRenderer>();
        light.targets = targets;
        // The materials are told apart only by name, which is what the assertions read.
        light.materialRed = new Material((Shader)null) { name = "Red" };
        light.materialGreen = new Material((Shader)null) { name = "Green" };
        LiftTarget lift = Make<LiftTarget>("Lift");
        Animator liftAnimator = lift.gameObject.AddComponent<Animator>();
        lift.targets = targets;
        lift.rail1 = new GameObject("Rail1");
        lift.rail2 = new GameObject("Rail2");
        LiftTrigger down = Make<LiftTrigger>("LiftDown");
        Animator downAnimator = down.gameObject.AddComponent<Animator>();
        EngineHost.Step(0.02f);
        // The light is red while its targets are up.
        Assert.Equal("Red", light.GetComponent<MeshRenderer>().material.name);

        Enter(down);
        // A second entry does not re-fire the down trigger.
        Enter(down);
        Assert.Equal(new[] { "trigger:lift_trigger_dn" }, downAnimator.calls);
        Hide(targets[0]);
        EngineHost.Step(0.02f);
        // With one target down, the barrier is still solid.
        Assert.True(barrierMesh.enabled);
        Hide(targets[1]);
        targets[0].SetActive(false);
        targets[1].SetActive(false);
        EngineHost.Step(0.02f);
        // After both targets are hidden and deactivated, the reactions need two steps to appear.
        EngineHost.Step(0.02f);
        Assert.False(barrierMesh.enabled);
        Assert.False(barrierCollider.enabled);
        // The barrier's mesh and collider are disabled, but its object stays active. Its audio
        // source plays once.
        Assert.True(barrier.gameObject.activeSelf);
        Assert.Equal(1, barrier.GetComponent<AudioSource>().playCount);
        Assert.Equal("Green", light.GetComponent<MeshRenderer>().material.name);
        // The lift fires its up trigger once and hides both rails.
        Assert.Equal(new[] { "trigger:lift_trigger_up" }, liftAnimator.calls);
        Assert.False(lift.rail1.activeSelf || lift.rail2.activeSelf);
    }

    [Fact]
    public void ArchwayFlipsItsShieldsAndTheDisablerHidesThem()
    {
        rig = PlayerRig.Build();
        GameFlow_Archway_Shield archway = Make<GameFlow_Archway_Shield>("Archway");
        Animator gate = Make<Animator>("Gate", archway.gameObject);
        archway.Shields = new[] { new GameObject("Shield A"), new GameObject("Shield B") };
        // Shield B starts inactive, so the entry flips the two shields in opposite directions.
        archway.Shields[1].SetActive(false);
        archway.ActivateSound = Make<AudioSource>("On");
        archway.DeactivateSound = Make<AudioSource>("Off");
        GameFlow_Shield_Disable disable = Make<GameFlow_Shield_Disable>("Disable");
        disable.gameObject.AddComponent<AudioSource>();
        disable.Shields = archway.Shields;
        EngineHost.Step(0.02f);

        Enter(archway);
        // The entry toggles each shield, plays both sounds once and sends Deactivate to the child
        // gate Animator.
        Assert.False(archway.Shields[0].activeSelf);
        Assert.True(archway.Shields[1].activeSelf);
        Assert.Equal(1, archway.ActivateSound.playCount);
        Assert.Equal(1, archway.DeactivateSound.playCount);
        Assert.Equal(new[] { "trigger:Deactivate" }, gate.calls);
        // The disabler turns off the shield that the archway had raised and plays its own sound
        // once.
        Enter(disable);
        Assert.False(archway.Shields[1].activeSelf);
        Assert.Equal(1, disable.GetComponent<AudioSource>().playCount);
    }
}
