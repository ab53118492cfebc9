using UnityEngine;
using System.Collections;

namespace Lorvirex
{
    /// <summary>
    /// The gun on each controller: a shot is a ray from barrelEnd forward. The hit object gets
    /// "whoShot" then "isShot" by SendMessage, and a shot that hits no Target_IsShot resets the
    /// streak. The LED ammo display beside it follows the ammo.
    /// </summary>
    public class Weapon : MonoBehaviour
    {
        public Transform barrelEnd;
        public int maxAmmo = 20;                // The LED tables hold 0 to 20
        public int ammo = 20;
        public float fireRate = 0.1f;           // Seconds between shots
        public float reloadTime = 1.0f;
        public bool isReloading;
        public bool newTriggerHeld;             // True on frames the trigger fires

        private float nextFireTime;
        private bool ironSight;
        private const string ironSightClip = "TO_SF_SMGIronSights_Anim";

        public void TryToFireWeapon()
        {
            if (ammo <= 0 || isReloading || Time.time < nextFireTime)
            {
                return;
            }
            nextFireTime = Time.time + fireRate;
            newTriggerHeld = true;
            ammo--;
            UpdateAmmoIndicator();

            GameObject player = GameObject.FindGameObjectWithTag("Player");
            Main_GameController mainGameController = FindObjectOfType<Main_GameController>();
            if (mainGameController != null)
            {
                mainGameController.IncrementCurrentRoundShotsTaken(player);
            }

            RaycastHit hit;
            bool hitTarget = false;
            if (Physics.Raycast(barrelEnd.position, barrelEnd.forward, out hit, Mathf.Infinity, Physics.DefaultRaycastLayers))
            {
                hitTarget = hit.collider.GetComponent<Target_IsShot>() != null;
                hit.collider.SendMessage("whoShot", player, SendMessageOptions.DontRequireReceiver);
                hit.collider.SendMessage("isShot", hit.point, SendMessageOptions.DontRequireReceiver);
            }
            if (!hitTarget && mainGameController != null)
            {
                mainGameController.ResetStreakCounter(player);
            }
        }

        public void Reload()
        {
            if (!isReloading && ammo < maxAmmo)
            {
                StartCoroutine(ReloadSequence());
            }
        }

        IEnumerator ReloadSequence()
        {
            isReloading = true;
            yield return new WaitForSeconds(reloadTime);
            ammo = maxAmmo;
            UpdateAmmoIndicator();
            isReloading = false;
        }

        /// <summary>
        /// Plays the iron sight clip forward to raise the sight and backward from its end to lower it.
        /// </summary>
        public void IronSight(bool on)
        {
            Animation anim = GetComponent<Animation>();
            if (on == ironSight || anim == null)
            {
                return;
            }
            ironSight = on;
            anim[ironSightClip].speed = on ? 1 : -1;
            anim[ironSightClip].time = on ? 0 : anim[ironSightClip].length;
            anim.Play(ironSightClip);
        }

        void UpdateAmmoIndicator()
        {
            AmmoIndicator ammoIndicator = GetComponent<AmmoIndicator>();
            AmmoIndicatorLeft ammoIndicatorLeft = GetComponent<AmmoIndicatorLeft>();
            if (ammoIndicator != null)
            {
                ammoIndicator.UpdateAmmoMaterial(ammo);
            }
            if (ammoIndicatorLeft != null)
            {
                ammoIndicatorLeft.UpdateAmmoMaterial(ammo);
            }
        }

        void LateUpdate()
        {
            newTriggerHeld = false;
        }
    }
}
