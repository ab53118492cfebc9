/*
 * Tests how the game moves between scenes: the pause menu, the screen fade, the title screen,
 * level-select volumes, shootable signs, the restart keys, the kill floor, the closing scene and
 * the last level's trigger. Each test starts with LevelScene.BuildScenes registered, build index 2
 * active and editor mode on. It then builds its objects, steps the engine in 0.02 s frames or runs
 * it for a time, and reads the active build index through Scene. Unity objects destroyed by a
 * scene load compare equal to null, which the tests use to see that a load took place.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class SceneFlowTests : EngineTest
{
    public SceneFlowTests()
    {
        EngineHost.SetBuildScenes(LevelScene.BuildScenes);
        // Starting at index 2 lets a reload be told apart from a load of another level, since a
        // reload leaves the index at 2 while destroying the scene's objects.
        EngineHost.SetActiveScene(2);
        EngineHost.SetEditor(true);
    }

    static int Scene { get { return SceneManager.GetActiveScene().buildIndex; } }

    PlayerRig rig;
    Player_InGameMenu menu;

    /// <summary>The pause menu on the player, its three buttons on a panel that it places in front of the camera.</summary>
    void BuildPauseMenu(bool controllers, bool fade)
    {
        rig = PlayerRig.Build();
        menu = rig.player.AddComponent<Player_InGameMenu>();
        menu.inGameMenu = new GameObject("InGameMenu");
        menu.restartLevelButton = PlayerRig.Button("Restart", new Vector3(-1, 0, 0), menu.inGameMenu);
        menu.backToLobbyButton = PlayerRig.Button("Lobby", new Vector3(0, 0, 0), menu.inGameMenu);
        menu.exitGameButton = PlayerRig.Button("Exit", new Vector3(1, 0, 0), menu.inGameMenu);
        menu.restartLevelImage = menu.restartLevelButton.AddComponent<Image>();
        menu.backToLobbyImage = menu.backToLobbyButton.AddComponent<Image>();
        menu.exitGameImage = menu.exitGameButton.AddComponent<Image>();
        menu.restartLevelText = menu.restartLevelButton.GetComponentInChildren<Text>();
        menu.backToLobbyText = menu.backToLobbyButton.GetComponentInChildren<Text>();
        menu.exitGameText = menu.exitGameButton.GetComponentInChildren<Text>();
        menu.normalImageColor = Color.grey;
        menu.highlightedImageColor = Color.green;
        menu.normalTextColor = Color.black;
        menu.highlightedTextColor = Color.white;
        menu.gameObjectsToDisable = new[] { new GameObject("Hud") };
        // With no controllers the menu is driven only by the MenuButton and Activate inputs and by
        // the camera's gaze.
        menu.steamVR_TrackedObjects = controllers ? new[] { rig.left, rig.right } : new SteamVR_TrackedObject[0];
        if (fade)
        {
            menu.oculusScreenFadeOut = rig.camera.gameObject.AddComponent<OVR_ScreenFadeOut>();
        }
        // This first frame runs the menu's startup, which leaves the panel hidden, as the first
        // test checks.
        EngineHost.Step(0.02f);
    }

    [Fact]
    public void PauseMenuOpensInFrontOfTheCameraAndGazeRestartsTheLevel()
    {
        BuildPauseMenu(false, false);
        Assert.False(menu.inGameMenu.activeSelf);
        EngineHost.Hold("MenuButton");
        EngineHost.Step(0.02f);
        EngineHost.Release("MenuButton");
        Assert.True(menu.inGameMenu.activeSelf);
        Assert.False(menu.gameObjectsToDisable[0].activeSelf);
        // The camera sits at y 1.6 looking along +z, so the panel is placed 3 m ahead at head
        // height; vectors are compared as strings to match their rounded print form.
        Assert.Equal(new Vector3(0, 1.6f, 3).ToString(), menu.inGameMenu.transform.position.ToString());

        // Gazing at a button gives it highlightedImageColor, while the other buttons keep
        // normalImageColor.
        rig.camera.transform.LookAt(menu.restartLevelButton.transform.position);
        EngineHost.Step(0.02f);
        Assert.Equal(Color.green, menu.restartLevelImage.color);
        Assert.Equal(Color.grey, menu.backToLobbyImage.color);
        // Setting index 5 before activating shows that a restart reloads whatever scene is active,
        // not a fixed index, and the menu is destroyed with the old scene.
        EngineHost.SetActiveScene(5);
        EngineHost.Hold("Activate");
        EngineHost.Step(0.02f);
        Assert.Equal(5, Scene);
        Assert.True(menu == null);
    }

    [Fact]
    public void ControllerMenuButtonOpensTheMenuAndItsTriggerGoesToTheLobbyAfterTheFade()
    {
        BuildPauseMenu(true, true);
        PlayerRig.Press(rig.left, SteamVR_Controller.ButtonMask.ApplicationMenu);
        EngineHost.Step(0.02f);
        Assert.True(menu.inGameMenu.activeSelf);

        // With controllers present, the right gun's barrel end does the aiming in place of the
        // camera.
        rig.rightWeapon.barrelEnd.LookAt(menu.backToLobbyButton.transform.position);
        EngineHost.Step(0.02f);
        Assert.Equal(Color.green, menu.backToLobbyImage.color);
        PlayerRig.Press(rig.right, SteamVR_Controller.ButtonMask.Trigger);
        EngineHost.Step(0.02f);
        // Because a fade is present, the lobby load waits: the index is still 2 after the trigger
        // and becomes 0 once fadeTime has passed.
        Assert.Equal(2, Scene);
        EngineHost.Run(menu.oculusScreenFadeOut.fadeTime);
        Assert.Equal(0, Scene);
    }

    [Fact]
    public void PauseMenuExitQuits()
    {
        BuildPauseMenu(true, false);
        PlayerRig.Press(rig.right, SteamVR_Controller.ButtonMask.ApplicationMenu);
        EngineHost.Step(0.02f);
        // The left barrel aims here while the right controller opened the menu, so either gun
        // works as a pointer.
        rig.leftWeapon.barrelEnd.LookAt(menu.exitGameButton.transform.position);
        EngineHost.Hold("Activate");
        EngineHost.Step(0.02f);
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void ScreenFadeOutCoversTheViewOverItsFadeTime()
    {
        Camera camera = Make<Camera>("Camera");
        OVR_ScreenFadeOut fade = camera.gameObject.AddComponent<OVR_ScreenFadeOut>();
        EngineHost.Step(0.02f);
        fade.StartFadeOut();
        EngineHost.Run(fade.fadeTime / 2);
        // fadeMaterial is private and is read by reflection; at half of fadeTime its alpha is
        // about 0.5, so the fade runs linearly in time.
        Material material = (Material)typeof(OVR_ScreenFadeOut).GetField("fadeMaterial", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(fade);
        Assert.InRange(material.color.a, 0.45f, 0.55f);
        EngineHost.Run(fade.fadeTime);
        Assert.Equal(1f, material.color.a);
        // A pass count above 50 over one and a half fade times at 0.02 s per frame shows the
        // overlay is drawn on each frame of the fade.
        Assert.True(material.passesSet > 50);
    }

    [Fact]
    public void ReturnOnTheTitleScreenLoadsTheFirstScene()
    {
        // The cursor starts locked so that the title screen's unlock on its first frame can be
        // seen.
        Cursor.lockState = CursorLockMode.Locked;
        Make<GameManager_TitleScreen>("Title");
        EngineHost.Step(0.02f);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        EngineHost.Hold("return");
        EngineHost.Step(0.02f);
        // Return on the title screen loads build index 1.
        Assert.Equal(1, Scene);
    }

    /// <summary>The player walks into a level select volume for the given build index.</summary>
    void EnterLevelSelect(int levelToLoad)
    {
        GameManager_LevelSelect select = Make<GameManager_LevelSelect>("Select " + levelToLoad);
        select.levelToLoad = levelToLoad;
        EngineHost.Step(0.02f);
        // The contact comes from the rig's body collider on the object tagged Player.
        EngineHost.SendTrigger(select.gameObject, "OnTriggerEnter", rig.body);
    }

    [Fact]
    public void LevelSelectTriggerLoadsItsLevelAfterTheFadeAndIgnoresAnIndexPastTheBuildList()
    {
        rig = PlayerRig.Build();
        // Index 12 lies past the registered build list, so no load happens and the index stays 2.
        EnterLevelSelect(12);
        EngineHost.Step(0.02f);
        Assert.Equal(2, Scene);

        // With a fade on the camera the load waits for fadeTime: 0.1 s before it the index is
        // still 2, and 0.1 s after it the index is 6.
        OVR_ScreenFadeOut fade = rig.camera.gameObject.AddComponent<OVR_ScreenFadeOut>();
        EnterLevelSelect(6);
        EngineHost.Run(fade.fadeTime - 0.1f);
        Assert.Equal(2, Scene);
        EngineHost.Run(0.2f);
        Assert.Equal(6, Scene);
    }

    [Fact]
    public void LevelSelectTriggerWithoutAFadeLoadsAtOnce()
    {
        rig = PlayerRig.Build();
        // Without a fade on the camera the level loads on the next frame.
        EnterLevelSelect(9);
        EngineHost.Step(0.02f);
        Assert.Equal(9, Scene);
    }

    /// <summary>
    /// Each row gives the sign's option, the starting index and the expected index, where -1 means
    /// nothing loads. Then the index stays at from and the sign survives: NextLevel from 11 has no
    /// level to go to.
    /// </summary>
    [Theory]
    [InlineData(GameFlow_LoadLevelIsShot.LoadLevelOptions.ReplayCurrentLevel, 2, 2)]
    [InlineData(GameFlow_LoadLevelIsShot.LoadLevelOptions.NextLevel, 2, 3)]
    [InlineData(GameFlow_LoadLevelIsShot.LoadLevelOptions.BackToLobby, 2, 0)]
    [InlineData(GameFlow_LoadLevelIsShot.LoadLevelOptions.NextLevel, 11, -1)]
    public void ShootingASignLoadsItsScene(GameFlow_LoadLevelIsShot.LoadLevelOptions option, int from, int expected)
    {
        LevelScene scene = LevelScene.Load(LevelScene.FoundationLevel);
        EngineHost.SetActiveScene(from);
        GameFlow_LoadLevelIsShot sign = Make<GameFlow_LoadLevelIsShot>("Sign");
        sign.myLoadLevelOption = option;
        // The sign stands 20 m ahead at 3 m height, and ShootAt aims at its centre.
        sign.transform.position = new Vector3(0, 3, 20);
        sign.gameObject.AddComponent<BoxCollider>().size = new Vector3(2, 1, 0.2f);
        EngineHost.Run(0.1f);
        // The index is set again after the level has run 0.1 s, so the shot always starts from
        // from whatever the setup frames did.
        EngineHost.SetActiveScene(from);
        scene.ShootAt(sign.transform.position);
        Assert.Equal(expected < 0 ? from : expected, Scene);
        Assert.Equal(expected >= 0, sign == null);
    }

    [Fact]
    public void HoldingLAndPressingADigitLoadsTheLobbyOrTheClosingScene()
    {
        Make<GameFlow_RestartGame>("Restart");
        EngineHost.Step(0.02f);
        // Holding l while pressing 1 loads build index 11 at once.
        EngineHost.Hold("l");
        EngineHost.Hold("1");
        EngineHost.Step(0.02f);
        Assert.Equal(11, Scene);

        Make<GameFlow_RestartGame>("Restart");
        // With an OpenVR device loaded, l with 0 first fades SteamVR to black and keeps index 11,
        // then loads index 0 after about 2 s.
        UnityEngine.VR.VRSettings.loadedDeviceName = "OpenVR";
        // Releasing 1 makes the new restart object see only 0 held together with l.
        EngineHost.Release("1");
        EngineHost.Step(0.02f);
        EngineHost.Hold("0");
        EngineHost.Step(0.02f);
        Assert.Equal(Color.black, SteamVR_Fade.fades[0].color);
        Assert.Equal(11, Scene);
        EngineHost.Run(2.05f);
        Assert.Equal(0, Scene);
    }

    [Fact]
    public void KillFloorReloadsTheScene()
    {
        rig = PlayerRig.Build();
        Misc_KillY floor = Make<Misc_KillY>("KillY");
        EngineHost.Step(0.02f);
        // The kill floor reloads the current scene, so the index stays 2 while the floor object is
        // destroyed with the old scene.
        EngineHost.SendTrigger(floor.gameObject, "OnTriggerEnter", rig.body);
        EngineHost.Step(0.02f);
        Assert.Equal(2, Scene);
        Assert.True(floor == null);
    }

    [Fact]
    public void ClosingScenePicksTheHeadsetsRigAndReturnsToTheLobbyAfterTenSeconds()
    {
        // With OpenVR loaded, the closing scene turns on the Vive rig, turns off the Oculus rig
        // and starts from a clear SteamVR fade. After 10 s it is still on index 11, and by about
        // 12 s it has loaded index 0.
        UnityEngine.VR.VRSettings.loadedDeviceName = "OpenVR";
        EngineHost.SetActiveScene(11);
        GameManager_ThanksForPlaying thanks = Make<GameManager_ThanksForPlaying>("Thanks");
        thanks.oculusCamera = new GameObject("OculusRig");
        thanks.viveCamera = new GameObject("ViveRig");
        thanks.viveCamera.SetActive(false);
        EngineHost.Step(0.02f);
        Assert.True(thanks.viveCamera.activeSelf);
        Assert.False(thanks.oculusCamera.activeSelf);
        Assert.Equal(Color.clear, SteamVR_Fade.fades[0].color);
        EngineHost.Run(10f);
        Assert.Equal(11, Scene);
        EngineHost.Run(2.1f);
        Assert.Equal(0, Scene);

        // Any other device name turns on the Oculus rig and turns off the Vive rig.
        UnityEngine.VR.VRSettings.loadedDeviceName = "";
        thanks = Make<GameManager_ThanksForPlaying>("Thanks");
        thanks.oculusCamera = new GameObject("OculusRig");
        thanks.viveCamera = new GameObject("ViveRig");
        EngineHost.Step(0.02f);
        Assert.False(thanks.viveCamera.activeSelf);
        Assert.True(thanks.oculusCamera.activeSelf);
    }

    [Fact]
    public void LastLevelsTriggerLoadsTheClosingSceneAfterFifteenSeconds()
    {
        rig = PlayerRig.Build();
        CommercialBuildLevelLogic logic = Make<CommercialBuildLevelLogic>("LastLevel");
        EngineHost.Step(0.02f);
        EngineHost.SendTrigger(logic.gameObject, "OnTriggerEnter", rig.body);
        // The closing scene loads between 14.9 and 15.1 s after the player enters the trigger.
        EngineHost.Run(14.9f);
        Assert.Equal(2, Scene);
        EngineHost.Run(0.2f);
        Assert.Equal(11, Scene);
    }
}
