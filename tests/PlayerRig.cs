/*
 * Builds the player hierarchy the game scripts look for: a tagged Player object with a body
 * BoxCollider and treadmill component, a MainCamera child at head height, and a SteamVR controller
 * manager whose left and right tracked controllers each hold a Weapon with a barrel end. The tests
 * keep the returned PlayerRig to reach those parts, use Child and Button to build scene objects
 * and menus, StayIn to feed trigger-stay contacts and Press to queue controller buttons.
 */
using Lorvirex;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The player as the lobby and the levels hold it: a body collider round the camera, treadmill and two SteamVR controllers with guns.</summary>
public class PlayerRig
{
    public GameObject player;
    public BoxCollider body;
    public Camera camera;
    public OmniMovementComponent omni;
    public SteamVR_TrackedObject left, right;
    public Weapon leftWeapon, rightWeapon;

    public static PlayerRig Build()
    {
        var rig = new PlayerRig();
        rig.player = new GameObject("Player");
        rig.player.tag = "Player";
        rig.body = rig.player.AddComponent<BoxCollider>();
        // A centre at y 1 with height 2 makes the box reach from the floor to 2 m, covering the
        // standing player.
        rig.body.center = new Vector3(0, 1, 0);
        rig.body.size = new Vector3(0.5f, 2f, 0.5f);
        rig.omni = rig.player.AddComponent<OmniMovementComponent>();
        rig.camera = Child("Camera", rig.player).AddComponent<Camera>();
        rig.camera.tag = "MainCamera";
        rig.camera.transform.localPosition = new Vector3(0, 1.6f, 0);
        SteamVR_ControllerManager manager = Child("Controllers", rig.player).AddComponent<SteamVR_ControllerManager>();
        rig.left = Controller("Left", manager.gameObject, SteamVR_TrackedObject.EIndex.Device1, out rig.leftWeapon);
        rig.right = Controller("Right", manager.gameObject, SteamVR_TrackedObject.EIndex.Device2, out rig.rightWeapon);
        manager.left = rig.left.gameObject;
        manager.right = rig.right.gameObject;
        return rig;
    }

    public static GameObject Child(string name, GameObject parent)
    {
        var go = new GameObject(name);
        // Passing false to SetParent keeps the local transform, so positions set afterwards are
        // relative to the parent; a null parent leaves the object at the scene root.
        if (parent != null) go.transform.SetParent(parent.transform, false);
        return go;
    }

    static SteamVR_TrackedObject Controller(string name, GameObject parent, SteamVR_TrackedObject.EIndex index, out Weapon weapon)
    {
        SteamVR_TrackedObject controller = Child(name, parent).AddComponent<SteamVR_TrackedObject>();
        controller.index = index;
        // Device1 is placed to the left at x -0.3 and any other index to the right at 0.3, both at
        // hand height 1.2 and 0.2 forward.
        controller.transform.localPosition = new Vector3(index == SteamVR_TrackedObject.EIndex.Device1 ? -0.3f : 0.3f, 1.2f, 0.2f);
        weapon = Child("Gun", controller.gameObject).AddComponent<Weapon>();
        weapon.barrelEnd = Child("BarrelEnd", weapon.gameObject).transform;
        return controller;
    }

    /// <summary>A UI button with a collider to aim at, a fill slider and a label.</summary>
    public static GameObject Button(string name, Vector3 position, GameObject parent = null)
    {
        GameObject button = Child(name, parent);
        button.transform.localPosition = position;
        button.AddComponent<BoxCollider>().size = new Vector3(0.8f, 0.4f, 0.1f);
        Child("Fill", button).AddComponent<Slider>();
        Child("Label", button).AddComponent<Text>();
        return button;
    }

    /// <summary>A frame with the player standing in a trigger, as Unity's physics reports it.</summary>
    public void StayIn(Component trigger)
    {
        // Each call advances the engine by 0.02 s before the contact, so repeated calls model the
        // player standing in the trigger over time.
        EngineHost.Step(0.02f);
        EngineHost.SendTrigger(trigger.gameObject, "OnTriggerStay", body);
    }

    public static void Press(SteamVR_TrackedObject controller, ulong mask)
    {
        // The controller's index is passed as an int device number, and the press is queued for
        // the following frame.
        SteamVR_Controller.PressNextFrame((int)controller.index, mask);
    }
}
