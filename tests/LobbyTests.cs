/*
 * Covers the lobby stations where the player picks a movement mode and a gun hand, and the menu
 * that changes both. PlayerRig supplies a player with two controllers, two weapons and a camera.
 * Each StayIn call lets a station react to the rig's current aim, gaze and presses while the
 * player is inside its trigger. Choices are stored in PlayerPrefs under Coupling_Mode and
 * GunHandDominance, and a choice also lowers the station's barrier and recolours its images.
 */
using Lorvirex;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LobbyTests : EngineTest
{
    PlayerRig rig;
    Player_MovementModeSelection modes;

    void BuildModeSelection()
    {
        rig = PlayerRig.Build();
        modes = Make<Player_MovementModeSelection>("ModeSelection");
        // The station's 3 by 4 by 3 trigger box is what the rig stays in, and the buttons sit 5
        // units ahead of it.
        BoxCollider station = modes.gameObject.AddComponent<BoxCollider>();
        station.isTrigger = true;
        station.size = new Vector3(3, 4, 3);
        modes.coupledButton = PlayerRig.Button("Coupled", new Vector3(-1, 1.5f, 5));
        modes.partiallyCoupledButton = PlayerRig.Button("Soft", new Vector3(0, 1.5f, 5));
        modes.decoupledButton = PlayerRig.Button("Decoupled", new Vector3(1, 1.5f, 5));
        modes.coupledImage = Make<Image>("CoupledImage");
        modes.partiallyCoupledImage = Make<Image>("SoftImage");
        modes.decoupledImage = Make<Image>("DecoupledImage");
        modes.coupledDescriptionPanel = Make<Image>("CoupledText");
        modes.partiallyCoupledDescriptionPanel = Make<Image>("SoftText");
        modes.decoupledDescriptionPanel = Make<Image>("DecoupledText");
        modes.progressionBarrier = new GameObject("Barrier");
    }

    void Confirm(Weapon weapon, SteamVR_TrackedObject controller, GameObject button)
    {
        // The weapon is aimed and a StayIn follows, so the station sees the aim before the press.
        // The second StayIn lets the station act on the press.
        weapon.barrelEnd.LookAt(button.transform.position);
        rig.StayIn(modes);
        PlayerRig.Press(controller, SteamVR_Controller.ButtonMask.Trigger);
        rig.StayIn(modes);
    }

    [Fact]
    public void AimingAControllersGunAtAModeAndPullingTheTriggerSavesItAndDropsTheBarrier()
    {
        BuildModeSelection();
        // Two visits with nothing saved and nothing aimed at leave the barrier up.
        rig.StayIn(modes);
        rig.StayIn(modes);
        Assert.True(modes.progressionBarrier.activeSelf);

        rig.rightWeapon.barrelEnd.LookAt(modes.decoupledButton.transform.position);
        rig.StayIn(modes);
        // Aiming at a button fills its slider to 1 but does not choose it, and the barrier stays
        // until the trigger is pressed.
        Assert.Equal(1f, modes.decoupledButton.GetComponentInChildren<Slider>().value);
        Assert.True(modes.progressionBarrier.activeSelf);

        Confirm(rig.rightWeapon, rig.right, modes.decoupledButton);
        // Decoupled is stored as 0 and copied to the rig's coupling percentage. The -1 default
        // shows that the key was really written.
        Assert.Equal(0f, PlayerPrefs.GetFloat("Coupling_Mode", -1f));
        Assert.Equal(0f, rig.omni.couplingPercentage);
        Assert.False(modes.progressionBarrier.activeSelf);
        Assert.Equal(Color.green, modes.decoupledImage.color);
        Assert.True(modes.decoupledDescriptionPanel.gameObject.activeSelf);

        // Either controller confirms with its own weapon's aim. Soft coupling stores 0.3 and greys
        // the image of the mode chosen before.
        Confirm(rig.leftWeapon, rig.left, modes.partiallyCoupledButton);
        Assert.Equal(0.3f, PlayerPrefs.GetFloat("Coupling_Mode"));
        Assert.Equal(0.3f, rig.omni.couplingPercentage);
        Assert.Equal(Color.grey, modes.decoupledImage.color);

        Confirm(rig.rightWeapon, rig.right, modes.coupledButton);
        Assert.Equal(1f, PlayerPrefs.GetFloat("Coupling_Mode"));
        Assert.Equal(1f, rig.omni.couplingPercentage);
    }

    [Fact]
    public void ASavedModeOpensTheBarrierAtStart()
    {
        // A saved 0.3 opens the barrier on the first frame and marks the soft button as chosen.
        PlayerPrefs.SetFloat("Coupling_Mode", 0.3f);
        BuildModeSelection();
        EngineHost.Step(0.02f);
        Assert.False(modes.progressionBarrier.activeSelf);
        Assert.Equal(1f, modes.partiallyCoupledButton.GetComponentInChildren<Slider>().value);
        Assert.True(modes.partiallyCoupledDescriptionPanel.gameObject.activeSelf);
    }

    EyeDominanceToggle Toggle(GameObject player)
    {
        EyeDominanceToggle toggle = player.AddComponent<EyeDominanceToggle>();
        toggle.leftEyeDominantGun = new GameObject("LeftGun");
        toggle.rightEyeDominantGun = new GameObject("RightGun");
        return toggle;
    }

    [Fact]
    public void LookingAtAHandAndPullingATriggerSavesItAndSwitchesTheGuns()
    {
        rig = PlayerRig.Build();
        EyeDominanceToggle toggle = Toggle(rig.player);
        Player_EyeDominanceSelection hands = Make<Player_EyeDominanceSelection>("HandSelection");
        hands.leftHandedButton = PlayerRig.Button("Left", new Vector3(-1, 1.6f, 5));
        hands.rightHandedButton = PlayerRig.Button("Right", new Vector3(1, 1.6f, 5));
        hands.leftHandedImage = Make<Image>("LeftImage");
        hands.rightHandedImage = Make<Image>("RightImage");
        hands.gunSelectionBarrier = new GameObject("GunBarrier");
        hands.movementModeBarrier = new GameObject("ModeBarrier");
        rig.StayIn(hands);

        // Here the camera's gaze, not a weapon, picks the hand.
        rig.camera.transform.LookAt(hands.leftHandedButton.transform.position);
        rig.StayIn(hands);
        Assert.Equal(1f, hands.leftHandedButton.GetComponentInChildren<Slider>().value);
        // A trigger on the right controller confirms the left hand, so the controller's side does
        // not decide the choice.
        PlayerRig.Press(rig.right, SteamVR_Controller.ButtonMask.Trigger);
        rig.StayIn(hands);
        Assert.Equal("left", PlayerPrefs.GetString("GunHandDominance"));
        Assert.True(toggle.leftEyeDominantGun.activeSelf);
        Assert.False(toggle.rightEyeDominantGun.activeSelf);
        // Choosing saves the string, switches the toggle on the player to the left gun and removes
        // the gun barrier.
        Assert.False(hands.gunSelectionBarrier.activeSelf);
        Assert.Equal(Color.green, hands.leftHandedImage.color);

        rig.camera.transform.LookAt(hands.rightHandedButton.transform.position);
        PlayerRig.Press(rig.left, SteamVR_Controller.ButtonMask.Trigger);
        rig.StayIn(hands);
        Assert.Equal("right", PlayerPrefs.GetString("GunHandDominance"));
        Assert.True(toggle.rightEyeDominantGun.activeSelf);
        Assert.False(toggle.leftEyeDominantGun.activeSelf);
    }

    [Fact]
    public void GunBarrierRisesOnceTheModeBarrierIsGoneWhileNoHandIsSaved()
    {
        Player_EyeDominanceSelection hands = Make<Player_EyeDominanceSelection>("HandSelection");
        hands.leftHandedButton = PlayerRig.Button("Left", Vector3.zero);
        hands.rightHandedButton = PlayerRig.Button("Right", Vector3.zero);
        hands.leftHandedImage = Make<Image>("LeftImage");
        hands.rightHandedImage = Make<Image>("RightImage");
        hands.gunSelectionBarrier = new GameObject("GunBarrier");
        // The gun barrier starts hidden and stays hidden while the mode barrier is up. Once the
        // mode barrier is gone and no hand is saved, the gun barrier is raised.
        hands.gunSelectionBarrier.SetActive(false);
        hands.movementModeBarrier = new GameObject("ModeBarrier");
        EngineHost.Step(0.02f);
        Assert.False(hands.gunSelectionBarrier.activeSelf);
        hands.movementModeBarrier.SetActive(false);
        EngineHost.Step(0.02f);
        Assert.True(hands.gunSelectionBarrier.activeSelf);
    }

    [Fact]
    public void EyeDominanceToggleStartsFromTheSavedHandAndSwitchesWithItsKeys()
    {
        EyeDominanceToggle toggle = Toggle(new GameObject("Player"));
        EngineHost.Step(0.02f);
        // With nothing saved, the toggle starts on the right gun and writes "right".
        Assert.Equal("right", PlayerPrefs.GetString("GunHandDominance"));
        Assert.True(toggle.rightEyeDominantGun.activeSelf);

        // e is held together with l, and then with r, to switch guns. After switching back, the
        // saved string reads "right" again.
        EngineHost.Hold("e");
        EngineHost.Hold("l");
        EngineHost.Step(0.02f);
        Assert.True(toggle.leftEyeDominantGun.activeSelf);
        Assert.False(toggle.rightEyeDominantGun.activeSelf);
        EngineHost.Release("l");
        EngineHost.Hold("r");
        EngineHost.Step(0.02f);
        Assert.True(toggle.rightEyeDominantGun.activeSelf);
        Assert.Equal("right", PlayerPrefs.GetString("GunHandDominance"));

        // The reset in the middle starts a fresh engine. The "left" saved after it is what the new
        // toggle starts from.
        EngineHost.Reset();
        PlayerPrefs.SetString("GunHandDominance", "left");
        toggle = Toggle(new GameObject("Player"));
        EngineHost.Step(0.02f);
        Assert.True(toggle.leftEyeDominantGun.activeSelf);
        Assert.False(toggle.rightEyeDominantGun.activeSelf);
    }

    [Fact]
    public void MenuFunctionsCycleTheCouplingToggleTheHandLoadAndQuit()
    {
        // The build scenes are registered so that loading a level by index resolves to a scene.
        EngineHost.SetBuildScenes(LevelScene.BuildScenes);
        EngineHost.SetEditor(true);
        CommercialMenuFunctions menu = Make<CommercialMenuFunctions>("Menu");
        menu.currentDisplayedCouplingMode = Make<Text>("Coupling");
        menu.currentDisplayedDominantHand = Make<Text>("Hand");
        EngineHost.Step(0.02f);
        Assert.Equal("Coupled", menu.currentDisplayedCouplingMode.text);
        Assert.Equal("Right", menu.currentDisplayedDominantHand.text);

        // Increment cycles Coupled, Decoupled, Soft Coupled and back again, and decrement runs the
        // same cycle the other way. Each step writes its value to Coupling_Mode, with 0.3 for Soft
        // Coupled and 1 for Coupled.
        menu.IncrementOmniMovementMode();
        Assert.Equal("Decoupled", menu.currentDisplayedCouplingMode.text);
        menu.IncrementOmniMovementMode();
        Assert.Equal("Soft Coupled", menu.currentDisplayedCouplingMode.text);
        Assert.Equal(0.3f, PlayerPrefs.GetFloat("Coupling_Mode"));
        menu.IncrementOmniMovementMode();
        Assert.Equal("Coupled", menu.currentDisplayedCouplingMode.text);
        menu.DecrementOmniMovementMode();
        Assert.Equal("Soft Coupled", menu.currentDisplayedCouplingMode.text);
        menu.DecrementOmniMovementMode();
        Assert.Equal("Decoupled", menu.currentDisplayedCouplingMode.text);
        menu.DecrementOmniMovementMode();
        Assert.Equal(1f, PlayerPrefs.GetFloat("Coupling_Mode"));

        menu.ToggleDominantHand();
        Assert.Equal("Left", menu.currentDisplayedDominantHand.text);
        Assert.Equal("left", PlayerPrefs.GetString("GunHandDominance"));
        menu.ToggleDominantHand();
        Assert.Equal("right", PlayerPrefs.GetString("GunHandDominance"));

        menu.QuitGame();
        Assert.True(Application.quitRequested);
        // A load takes effect on the next frame, which is why each load is followed by a step
        // before the active scene's index is read.
        menu.LoadSelectedLevel(4);
        EngineHost.Step(0.02f);
        Assert.Equal(4, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
        Make<MenuButtonLevelSelect>("LevelButton").LoadSelectedLevel(7);
        EngineHost.Step(0.02f);
        Assert.Equal(7, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
    }
}
