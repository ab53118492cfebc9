/*
 * Each frame, turns player input into weapon actions. In vive mode, a trigger touch on either
 * tracked controller fires the weapon at the same index and sends a haptic pulse to that
 * controller. Separately, the "Fire1" button or axis, the "Reload" axis and the "IronSight" button
 * are applied to the first two entries of weapons. Those entries are only acted on when active and
 * enabled.
 */
using UnityEngine;

namespace Lorvirex
{
    public class Player_DetectInput : MonoBehaviour
    {
        public bool viveMode = true;
        public GameObject[] blueLaserSights;
        public GameObject[] longRedLaserSights;
        public Weapon[] weapons;
        public GameObject[] swords;
        public SteamVR_TrackedObject[] steamVR_TrackedObjects;

        void Update()
        {
            // The loop always reads indices 0 and 1, so once any tracked object is assigned, both
            // steamVR_TrackedObjects and weapons need at least two entries. Index i pairs a
            // controller with the weapon it fires.
            if (viveMode && steamVR_TrackedObjects.Length > 0)
            {
                for (int i = 0; i < 2; i++) //for the two controllers checking triggers in case their positions are reversed
                {
                    SteamVR_TrackedObject trackedObject = steamVR_TrackedObjects[i];
                    if (trackedObject.gameObject.activeInHierarchy)
                    {
                        // The tracked object's device index is cast to int to pick the matching
                        // SteamVR controller input.
                        var device = SteamVR_Controller.Input((int)trackedObject.index);
                        // GetTouchDown is true only on the frame the trigger is first touched, so
                        // holding it does not refire through this path. Only the weapon
                        // GameObject's own active flag is checked here, not its parents.
                        if (device.GetTouchDown(SteamVR_Controller.ButtonMask.Trigger) && weapons[i].gameObject.activeSelf)
                        {
                            weapons[i].TryToFireWeapon();
                            // The pulse length is given in microseconds.
                            SteamVR_Controller.Input((int)trackedObject.index).TriggerHapticPulse(1000);
                        }
                    }
                }
            }
            if (weapons != null)
            {
                if (weapons[0] != null)
                {
                    // GetButton reports the held state, so TryToFireWeapon is requested on every
                    // frame the button is held. The axis test also covers triggers that are mapped
                    // as an axis rather than a button.
                    if (Input.GetButton("Fire1") || Input.GetAxis("Fire1") > 0.0f)
                    {
                        if (weapons[0].isActiveAndEnabled)
                        {
                            weapons[0].TryToFireWeapon();
                        }
                        // A second weapon is optional, so it is only fired when the array holds
                        // more than one entry.
                        if (weapons.Length > 1)
                        {
                            if (weapons[1].isActiveAndEnabled)
                            {
                                weapons[1].TryToFireWeapon();
                            }
                        }
                    }
                    // Only a clear negative deflection past -0.5 reloads; small or positive axis
                    // values are ignored.
                    if (Input.GetAxis("Reload") < -0.5f)
                    {
                        if (weapons[0].isActiveAndEnabled)
                        {
                            weapons[0].Reload();
                        }
                        if (weapons.Length > 1)
                        {
                            if (weapons[1].isActiveAndEnabled)
                            {
                                weapons[1].Reload();
                            }
                        }
                    }
                    // Iron sight is rewritten every frame: true while the button is held and false
                    // otherwise. Releasing the button therefore drops the sight on the next frame.
                    if (weapons != null)
                    {
                        if (weapons.Length > 0)
                        {
                            if (weapons[0].isActiveAndEnabled)
                            {
                                if (Input.GetButton("IronSight"))
                                {
                                    weapons[0].IronSight(true);
                                }
                                else
                                {
                                    weapons[0].IronSight(false);
                                }
                            }
                        }
                        if (weapons.Length > 1)
                        {
                            if (weapons[1].isActiveAndEnabled)
                            {
                                if (Input.GetButton("IronSight"))
                                {
                                    weapons[1].IronSight(true);
                                }
                                else
                                {
                                    weapons[1].IronSight(false);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
