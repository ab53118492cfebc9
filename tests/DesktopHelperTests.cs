/*
 * Builds helper behaviours with Make, drives simulated frames through EngineHost and asserts on
 * the state they leave behind: files under persistentDataPath, canvas and cursor state, UI text
 * and colours, and rotations. EngineHost supplies held keys and set axes, Step runs one frame of a
 * given length, and Run covers a span of time. A key press is Hold followed by Step. Before a
 * second press, the key is released and a frame is stepped, so the next hold counts as a fresh
 * key-down rather than a key still held.
 */
using System.IO;
using ProGrids2;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DesktopHelperTests : EngineTest
{
    [Fact]
    public void GKeySavesNumberedScreenshots()
    {
        // Hold, step, release, step, hold, step makes two separate presses, so two files must
        // exist, numbered from 0 in press order.
        Make<Misc_CaptureScreenshot>("Screenshots").factorToIncreaseResolution = 2;
        EngineHost.Hold("g");
        EngineHost.Step(0.02f);
        EngineHost.Release("g");
        EngineHost.Step(0.02f);
        EngineHost.Hold("g");
        EngineHost.Step(0.02f);
        Assert.True(File.Exists(Application.persistentDataPath + "/Screenshot_0.png"));
        Assert.True(File.Exists(Application.persistentDataPath + "/Screenshot_1.png"));
    }

    [Fact]
    public void F12TogglesTheDebugCanvasAtMostOncePerSecond()
    {
        Canvas canvas = Make<Canvas>("DebugStats");
        canvas.gameObject.AddComponent<Misc_DebugStats>();
        // Running 1.1 seconds first puts the clock past the one-second limit, so the first F12
        // press hides the canvas. A second press 0.04 seconds later is ignored, and only after
        // another 1.1 seconds does a press show the canvas again.
        EngineHost.Run(1.1f);
        EngineHost.Hold("f12");
        EngineHost.Step(0.02f);
        Assert.False(canvas.enabled);
        EngineHost.Release("f12");
        EngineHost.Step(0.02f);
        EngineHost.Hold("f12");
        EngineHost.Step(0.02f);
        Assert.False(canvas.enabled);
        EngineHost.Release("f12");
        EngineHost.Run(1.1f);
        EngineHost.Hold("f12");
        EngineHost.Step(0.02f);
        Assert.True(canvas.enabled);
    }

    [Fact]
    public void JoystickValuesShowBothAxes()
    {
        Text text = Make<Text>("Joystick");
        text.gameObject.AddComponent<Misc_JoystickValues>();
        EngineHost.SetAxis("Horizontal", 0.25f);
        EngineHost.SetAxis("Vertical", -1f);
        EngineHost.Step(0.02f);
        // Both axes are expected with two decimals and a space before the comma, exactly as
        // written here.
        Assert.Equal("(0.25 , -1.00)", text.text);
    }

    [Fact]
    public void CursorIsLockedForPlayAndFreedByEscape()
    {
        Make<Misc_LockHideCursor>("Cursor");
        EngineHost.Step(0.02f);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.False(Cursor.visible);
        Assert.Equal(1920, Screen.width);
        EngineHost.Hold("Escape");
        EngineHost.Step(0.02f);
        EngineHost.Release("Escape");
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.True(Application.quitRequested);
        // Fire1 locks the cursor again after Escape freed it. In the stub, a button name is looked
        // up as a held key of the same name.
        EngineHost.Hold("Fire1");
        EngineHost.Step(0.02f);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
    }

    [Fact]
    public void TouchpadIndicatorShowsWhileThePadIsPressed()
    {
        Debug_ViveTouchpad touchpad = Make<Debug_ViveTouchpad>("Controller");
        SteamVR_TrackedController controller = touchpad.gameObject.AddComponent<SteamVR_TrackedController>();
        touchpad.visualIndicator = new GameObject("Indicator");
        EngineHost.Step(0.02f);
        Assert.False(touchpad.visualIndicator.activeSelf);
        controller.padPressed = true;
        EngineHost.Step(0.02f);
        Assert.True(touchpad.visualIndicator.activeSelf);
    }

    [Fact]
    public void AimedUiButtonIsHighlightedUntilTheAimLeaves()
    {
        Player_HighlightUI pointer = Make<Player_HighlightUI>("Pointer");
        UI_HighlightButton button = Make<UI_HighlightButton>("Button");
        button.tag = "UIButton";
        button.transform.position = new Vector3(0, 0, 4);
        button.gameObject.AddComponent<BoxCollider>();
        Image image = button.gameObject.AddComponent<Image>();
        EngineHost.Step(0.02f);
        Assert.Equal(button.highlightedColor, image.color);
        EngineHost.Step(0.02f);
        Assert.Equal(button.highlightedColor, image.color);
        // Turning the pointer toward +x moves its aim off the button, which sits 4 units along +z.
        // The normal colour is checked after two frames.
        pointer.transform.LookAt(new Vector3(10, 0, 0));
        EngineHost.Step(0.02f);
        EngineHost.Step(0.02f);
        Assert.Equal(button.normalColor, image.color);
    }

    [Fact]
    public void RifleTurnsTowardItsTargetBySpeedTimesFrameTime()
    {
        ViveController_RifleAim rifle = Make<ViveController_RifleAim>("Rifle");
        rifle.target = new GameObject("Target").transform;
        rifle.target.position = new Vector3(10, 0, 0);
        // The target is 90 degrees from the starting rotation. A speed of 5 times the 0.02 frame
        // gives 0.1, and a tenth of that turn (9 degrees) lies within the asserted 8 to 10.
        rifle.speed = 5f;
        EngineHost.Step(0.02f);
        float angle = Quaternion.Angle(Quaternion.identity, rifle.transform.rotation);
        Assert.InRange(angle, 8f, 10f);
        EngineHost.Run(3f);
        Assert.InRange(Vector3.Dot(rifle.transform.forward, Vector3.right), 0.999f, 1.001f);
    }

    [Fact]
    public void GridExtensionsFindTransformsSumVectorsAndTestTheFrustum()
    {
        Transform a = new GameObject("A").transform, b = new GameObject("B").transform;
        Assert.True(new[] { a, b }.Contains(b));
        Assert.False(new[] { a }.Contains(b));
        Assert.Equal(6f, new Vector3(1, 2, 3).Sum());
        Camera camera = Make<Camera>("Camera");
        // At depth 5 the point straight ahead is inside, while the point behind the camera and the
        // point 20 units to the side are not. In orthographic mode the view reaches y 2 but not y
        // 6 at that depth.
        Assert.True(camera.InFrustum(new Vector3(0, 0, 5)));
        Assert.False(camera.InFrustum(new Vector3(0, 0, -5)));
        Assert.False(camera.InFrustum(new Vector3(20, 0, 5)));
        camera.orthographic = true;
        Assert.True(camera.InFrustum(new Vector3(3, 2, 5)));
        Assert.False(camera.InFrustum(new Vector3(0, 6, 5)));
    }
}
