// The game's start does Unity's part: it sets the build list and builds a level from the game's own
// components, wired as the level's scene wires them. The tests build their scenes here too.
using System.Collections.Generic;
using Lorvirex;
using ScoringSystem;
using UnityEngine;
using UnityEngine.UI;

public class LevelScene
{
    /// <summary>
    /// Array order fixes each scene's build index: index 0 is TO_SF_LevelSelect, and
    /// FoundationLevel (2) selects TO_SF_Foundation. Load hands this list to the engine before it
    /// picks the active index.
    /// </summary>
    public static readonly string[] BuildScenes =
    {
        "TO_SF_LevelSelect", "TO_SF_Tutorial", "TO_SF_Foundation", "TO_SF_Bastion", "TO_SF_Sidewinder",
        "TO_SF_Descent", "TO_SF_Inferno", "TO_SF_Skywalk", "TO_SF_CodeRed", "TO_SF_Vertigo", "TO_SF_Evasion",
        "TO_SF_ThanksForPlaying"
    };
    /// <summary>
    /// This is a build index into BuildScenes, not a count. Program also uses it to index
    /// levelData.levelProperties.
    /// </summary>
    public const int FoundationLevel = 2;

    /// <summary>
    /// These hold the components Build creates. They are public so Program and the tests can drive
    /// and read them, and all stay null until Load has run Build.
    /// </summary>
    public Scoring_ScoringManagerMetrics metrics;
    public Scoring_LevelData levelData;
    public Scoring_ScoringManager scoringManager;
    public Main_GameController gameController;
    public DataManager_CurrentLevelStats currentLevelStats;
    public GameFlow_Portal startPortal, finishPortal;
    public DataManager_RandomAudio music;
    /// <summary>
    /// AddTarget fills this list in creation order, which is also the order Program shoots the
    /// targets in.
    /// </summary>
    public readonly List<Target_IsShot> targets = new List<Target_IsShot>();
    public GameObject player;
    public Player_DataManager playerData;
    public OmniMovementComponent omni;
    public Camera playerCamera;
    public Weapon weapon;
    public AmmoIndicator ammoIndicator;
    public Player_DetectInput detectInput;
    public Scoring_DisplayStatAsText scoreText;

    /// <summary>Resets the engine, sets the build list and the active level, and builds the level.</summary>
    public static LevelScene Load(int level = FoundationLevel)
    {
        // Reset comes first because it empties the build list, the active scene and every object,
        // so it would undo any step placed before it.
        EngineHost.Reset();
        EngineHost.SetBuildScenes(BuildScenes);
        // The active scene is set before anything is built, so components that ask for it when
        // they wake already see this level.
        EngineHost.SetActiveScene(level);
        // Between BeginLoad and EndLoad the new components do not wake. Every reference Build
        // assigns, such as gameController.scoringManager, is therefore in place when EndLoad wakes
        // them all together.
        EngineHost.BeginLoad();
        var scene = new LevelScene();
        scene.Build();
        EngineHost.EndLoad();
        return scene;
    }

    void Build()
    {
        // The three scoring components share one object.
        var scoring = new GameObject("Scoring");
        metrics = scoring.AddComponent<Scoring_ScoringManagerMetrics>();
        levelData = scoring.AddComponent<Scoring_LevelData>();
        scoringManager = scoring.AddComponent<Scoring_ScoringManager>();

        var world = new GameObject("World");
        gameController = world.AddComponent<Main_GameController>();
        currentLevelStats = world.AddComponent<DataManager_CurrentLevelStats>();
        // The controller and the scoring manager are given references to each other, and these
        // links exist only through the assignments here.
        gameController.scoringManager = scoringManager;
        gameController.sceneData = levelData;
        scoringManager.scoringMetrics = metrics;
        scoringManager.mainGameController = gameController;

        music = Child<DataManager_RandomAudio>("Music", world);
        music.gameObject.AddComponent<AudioSource>();
        // These are three clips of 120, 150 and 90 seconds. The AudioSource added above sits on
        // the same object as the DataManager_RandomAudio.
        music.musicClips = new[] { new AudioClip("Track A", 120f), new AudioClip("Track B", 150f), new AudioClip("Track C", 90f) };

        // The start portal is 5 units behind the origin and the finish portal 30 units ahead along
        // z. Enter moves the player onto either one.
        startPortal = Portal("StartPortal", GameFlow_Portal.PortalType.Start, world, new Vector3(0, 0, -5));
        finishPortal = Portal("FinishPortal", GameFlow_Portal.PortalType.Finish, world, new Vector3(0, 0, 30));

        // There are four positive targets of rising difficulty and one negative target, all 1.5
        // units up and 10 to 14 units ahead.
        AddTarget(world, ETargetType.ETT_Positive_Easy, new Vector3(-4, 1.5f, 10));
        AddTarget(world, ETargetType.ETT_Positive_Easy, new Vector3(-2, 1.5f, 10));
        AddTarget(world, ETargetType.ETT_Positive_Medium, new Vector3(0, 1.5f, 12));
        AddTarget(world, ETargetType.ETT_Positive_Hard, new Vector3(2, 1.5f, 14));
        AddTarget(world, ETargetType.ETT_Negative_Any, new Vector3(4, 1.5f, 10));

        player = new GameObject("Player");
        // The player's BoxCollider, 0.5 by 1.8 by 0.5, is the collider Enter passes with each
        // trigger contact.
        player.tag = "Player";
        player.AddComponent<BoxCollider>().size = new Vector3(0.5f, 1.8f, 0.5f);
        omni = player.AddComponent<OmniMovementComponent>();
        playerData = player.AddComponent<Player_DataManager>();
        playerCamera = Child<Camera>("Camera", player);
        // The camera is tagged MainCamera so Camera.main finds it, and it sits 1.7 units above the
        // player's origin.
        playerCamera.tag = "MainCamera";
        playerCamera.transform.localPosition = new Vector3(0, 1.7f, 0);

        var gun = new GameObject("Gun");
        gun.tag = "Gun";
        // The gun is parented to the camera with worldPositionStays false, so the local offset
        // below is measured from the camera.
        gun.transform.SetParent(playerCamera.transform, false);
        gun.transform.localPosition = new Vector3(0.2f, -0.3f, 0.4f);
        // The gun's MeshRenderer gets two materials, and the second is named AmmoLED.
        gun.AddComponent<MeshRenderer>().sharedMaterials = new[] { new Material(Shader.Find("Standard")), new Material(Shader.Find("Standard")) { name = "AmmoLED" } };
        gun.AddComponent<Animation>();
        weapon = gun.AddComponent<Weapon>();
        ammoIndicator = gun.AddComponent<AmmoIndicator>();
        gun.AddComponent<IronSightScript>();
        // barrelEnd sits 0.3 in front of and 0.05 above the gun's origin.
        weapon.barrelEnd = new GameObject("BarrelEnd").transform;
        weapon.barrelEnd.SetParent(gun.transform, false);
        weapon.barrelEnd.localPosition = new Vector3(0, 0.05f, 0.3f);

        detectInput = player.AddComponent<Player_DetectInput>();
        detectInput.viveMode = false;
        // The input component gets a one-element weapons array holding just this gun, with
        // viveMode off.
        detectInput.weapons = new[] { weapon };

        var canvas = new GameObject("ScoreCanvas");
        canvas.AddComponent<Canvas>();
        scoreText = Child<Scoring_DisplayStatAsText>("ScoreText", canvas);
        // The Text is created on the ScoreText object and handed to the display. Program reads it
        // back through scoreText.text.text.
        scoreText.text = scoreText.gameObject.AddComponent<Text>();
        scoreText.StatType = Scoring_DisplayStatAsText.EStatType.EST_Score;
    }

    /// <summary>
    /// This makes a named child object under parent with identity local placement
    /// (worldPositionStays false) and returns the new component of type T on it.
    /// </summary>
    static T Child<T>(string name, GameObject parent) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go.AddComponent<T>();
    }

    public GameFlow_Portal Portal(string name, GameFlow_Portal.PortalType type, GameObject world, Vector3 position)
    {
        // The portal is a thin trigger slab, 3 by 3 across and 0.5 deep along z, at the given
        // world position.
        GameFlow_Portal portal = Child<GameFlow_Portal>(name, world);
        portal.transform.position = position;
        BoxCollider box = portal.gameObject.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(3, 3, 0.5f);
        portal.portalType = type;
        portal.worldParent = world;
        // The start and finish sounds are one and the same AudioSource.
        portal.startPortalSound = portal.gameObject.AddComponent<AudioSource>();
        portal.finishPortalSound = portal.startPortalSound;
        return portal;
    }

    /// <summary>A target with its "+N" and bonus billboards, under the controller that hands itself to it.</summary>
    public Target_IsShot AddTarget(GameObject world, ETargetType type, Vector3 position)
    {
        // The name counts from 1, so with two targets already listed the next one is named "Target
        // 3".
        Target_IsShot target = Child<Target_IsShot>("Target " + (targets.Count + 1), world);
        target.transform.position = position;
        target.gameObject.AddComponent<MeshRenderer>();
        target.gameObject.AddComponent<BoxCollider>();
        target.targetType = type;
        // Both billboards sit 0.8 above the target's centre, in the target's local space.
        target.pointsValueBillboard = Billboard("Points", target.gameObject);
        target.bonusPointsValueBillboard = Billboard("Bonus", target.gameObject);
        targets.Add(target);
        return target;
    }

    static Target_3DTextBillboard Billboard(string name, GameObject target)
    {
        var go = new GameObject(name);
        go.transform.SetParent(target.transform, false);
        go.transform.localPosition = new Vector3(0, 0.8f, 0);
        go.AddComponent<TextMesh>();
        return go.AddComponent<Target_3DTextBillboard>();
    }

    /// <summary>Sends the trigger contact that Unity's physics sends when the player walks in.</summary>
    public void Enter(Component trigger)
    {
        // The player is moved onto the trigger before the message is sent, so the contact and the
        // player's position agree. This works for any component, such as a portal.
        player.transform.position = trigger.transform.position;
        EngineHost.SendTrigger(trigger.gameObject, "OnTriggerEnter", player.GetComponent<BoxCollider>());
    }

    /// <summary>Points the barrel at a world point and holds Fire1 for one frame, then lets the fire rate pass.</summary>
    public void ShootAt(Vector3 point)
    {
        // Only barrelEnd is turned; the camera and the player keep their rotation.
        weapon.barrelEnd.LookAt(point);
        // The shot is a single 0.02 s frame with Fire1 held. Run(0.2f) then steps ceil(0.2 / 0.02
        // - 0.0001) = 10 frames before the next call can aim again.
        EngineHost.Hold("Fire1");
        EngineHost.Step(0.02f);
        EngineHost.Release("Fire1");
        EngineHost.Run(0.2f);
    }
}
