// Device stand-in for the SteamVR plug-in: tracked objects and controllers whose button presses the
// host sets for the next frame; haptic pulses and fades are recorded.
using System.Collections.Generic;
using UnityEngine;

namespace Valve.VR { internal static class NamespaceMarker { } }

public class SteamVR_TrackedObject : MonoBehaviour
{
    public enum EIndex { None = -1, Hmd = 0, Device1, Device2, Device3, Device4, Device5, Device6, Device7, Device8 }
    public EIndex index = EIndex.None;
}

public class SteamVR_TrackedController : MonoBehaviour
{
    public bool padPressed;
    public bool triggerPressed;
    public bool menuPressed;
}

public class SteamVR_ControllerManager : MonoBehaviour
{
    public GameObject left, right;
}

public static class SteamVR_Controller
{
    public static class ButtonMask
    {
        public const ulong System = 1ul << 0;
        public const ulong ApplicationMenu = 1ul << 1;
        public const ulong Grip = 1ul << 2;
        public const ulong Touchpad = 1ul << 32;
        public const ulong Trigger = 1ul << 33;
    }

    public class Device
    {
        public readonly int index;
        internal ulong pressedThisFrame, pressNext;
        /// <summary>Recorded haptic pulses, in microseconds.</summary>
        public readonly List<ushort> hapticPulses = new List<ushort>();
        internal Device(int i) { index = i; }

        public bool GetPressDown(ulong mask) { return (pressedThisFrame & mask) != 0; }
        public bool GetTouchDown(ulong mask) { return (pressedThisFrame & mask) != 0; }
        public void TriggerHapticPulse(ushort durationMicroSec = 500) { hapticPulses.Add(durationMicroSec); }
    }

    static readonly Dictionary<int, Device> devices = new Dictionary<int, Device>();

    static SteamVR_Controller()
    {
        HostHooks.Resetting += () => devices.Clear();
        HostHooks.FrameStarting += () => { foreach (Device d in devices.Values) { d.pressedThisFrame = d.pressNext; d.pressNext = 0; } };
    }

    public static Device Input(int deviceIndex)
    {
        if (!devices.TryGetValue(deviceIndex, out Device d)) devices[deviceIndex] = d = new Device(deviceIndex);
        return d;
    }

    /// <summary>Host call: the buttons in mask go down on the next frame, for that frame only.</summary>
    public static void PressNextFrame(int deviceIndex, ulong mask) { Input(deviceIndex).pressNext |= mask; }
}

public static class SteamVR_Fade
{
    /// <summary>Recorded: each fade asked for, its colour and duration.</summary>
    public static readonly List<(Color color, float duration)> fades = new List<(Color, float)>();
    static SteamVR_Fade() { HostHooks.Resetting += () => fades.Clear(); }
    public static void View(Color newColor, float duration) { fades.Add((newColor, duration)); }
}
