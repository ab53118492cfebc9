/*
 * Switches the gun between the first and last frames of one animation clip. It plays the clip
 * forward while the IronSight button is held and backward once it is released. Update raises a
 * flag when the button and the current state disagree. It starts the switch only while the Weapon
 * on the same object is neither reloading nor holding a new trigger press, and the flag stays
 * raised until then.
 */
using UnityEngine;
using System.Collections;

namespace Lorvirex
{
    public class IronSightScript : MonoBehaviour
    {
        private Animation anim;
        private Weapon shootMachineGun;
        /// <summary>
        /// Set false at each switch and set back to true by LetAnimationFinish.
        /// </summary>
        public bool ironSightAnimationIsFinished = true;
        private bool ironSightInitiated;
        public bool ironSight;

        // Use this for initialization
        void Start()
        {
            shootMachineGun = GetComponent<Weapon>();
            anim = GetComponent<Animation>();
            // Playing backward from the end at startup leaves the model at the clip's first frame.
            anim["TO_SF_SMGIronSights_Anim"].speed = -1;
            anim["TO_SF_SMGIronSights_Anim"].time = anim["TO_SF_SMGIronSights_Anim"].length;
            anim.Play("TO_SF_SMGIronSights_Anim");
            ironSight = false;
        }

        IEnumerator LetAnimationFinish()
        {
            // This turns true after 0.1 seconds of scaled time, whatever the clip's length.
            yield return new WaitForSeconds(0.1f);
            ironSightAnimationIsFinished = true;
        }
        
        // Update is called once per frame
        void Update()
        {
            if (Input.GetButton("IronSight") && ironSight == false)
                ironSightInitiated = true;

            if (!Input.GetButton("IronSight") && ironSight == true)
                ironSightInitiated = true;


            if (ironSightInitiated == true && shootMachineGun.isReloading == false && shootMachineGun.newTriggerHeld == false)
            {
                if (ironSight == false)
                {
                    ironSightAnimationIsFinished = false;
                    StartCoroutine(LetAnimationFinish());
                    anim["TO_SF_SMGIronSights_Anim"].speed = 1;
                    anim["TO_SF_SMGIronSights_Anim"].time = 0;
                    anim.Play("TO_SF_SMGIronSights_Anim");
                    ironSight = true;
                    ironSightInitiated = false;
                }
                else
                {
                    ironSightAnimationIsFinished = false;
                    StartCoroutine(LetAnimationFinish());
                    // Reverse playback from the last frame returns the model to the clip's first
                    // frame.
                    anim["TO_SF_SMGIronSights_Anim"].speed = -1;
                    anim["TO_SF_SMGIronSights_Anim"].time = anim["TO_SF_SMGIronSights_Anim"].length;
                    anim.Play("TO_SF_SMGIronSights_Anim");
                    ironSight = false;
                    ironSightInitiated = false;
                }
            }
        }
    }
}
