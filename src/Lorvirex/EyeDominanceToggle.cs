using UnityEngine;

namespace Lorvirex
{
    public class EyeDominanceToggle : MonoBehaviour
    {
        public GameObject leftEyeDominantGun;
        public GameObject rightEyeDominantGun;
        private string savedGunDominance;
  
        // Use this for initialization
        void Start()
        {
            // Right gun is the default, so a saved value other than "left" or "right" still leaves
            // exactly one gun active.
            rightEyeDominantGun.SetActive(true);
            leftEyeDominantGun.SetActive(false);

            // If the player prefs room exists
            // Uses only lower case to differentiate from other PlayerPrefs
            if (PlayerPrefs.HasKey("GunHandDominance"))
            {
                // assign dominance
                savedGunDominance = PlayerPrefs.GetString("GunHandDominance");

                // set eye dominance
                if (savedGunDominance == "left")
                {
                    LeftEyeDominant();
                }
                else if (savedGunDominance == "right")
                {
                    RightEyeDominant();
                }
            }
            else // If no preferences room exists, create one to set defaults...
            {
                // First run stores "right" to match the default already applied above.
                PlayerPrefs.SetString("GunHandDominance", "right");
                PlayerPrefs.Save();
            }
        }
  
        // Update is called once per frame
        void Update()
        {
            // Hold E, then press R or L. These keys only switch the active gun; the saved
            // preference is left unchanged.
            if (Input.GetKey("e"))
            {
                if (Input.GetKeyDown("r"))
                {
                    RightEyeDominant();
                }
                else if (Input.GetKeyDown("l"))
                {
                    LeftEyeDominant();
                }
            }
        }

        /// <summary>
        /// Leaves exactly one gun active; calling it again changes nothing.
        /// </summary>
        public void LeftEyeDominant()
        {
            // enable left eye dominant gun and camera
            leftEyeDominantGun.SetActive(true);

            // disable right eye dominant gun and camera
            rightEyeDominantGun.SetActive(false);
        }

        /// <summary>
        /// Leaves exactly one gun active; calling it again changes nothing.
        /// </summary>
        public void RightEyeDominant()
        {
            // enable right eye dominant gun and camera
            rightEyeDominantGun.SetActive(true);

            // disable left eye dominant gun and camera
            leftEyeDominantGun.SetActive(false);
        }
    }
}
