/*
 * Shows the player being hurt. Each StartDamageEffect call spawns a floating "-N pts" label at
 * every non-null billboard anchor and flashes the damage visor objects for half a second. The
 * labels are animated toward the player's perspective camera, which Start finds among the
 * children. Labels spawn on every call, but the visor flash runs as one coroutine at a time,
 * guarded by damageEffectRunning.
 */
using UnityEngine;
using System.Collections;

namespace Lorvirex
{
    public class PlayerDamagedEffect : MonoBehaviour
    {

        public GameObject[] damageVisorList;
        public GameObject[] negativeBillboardAnchor;
        public Transform negativePointIndicatorPrefab;


        private Target_3DTextBillboard negativeBillboard;
        private TextMesh negativeTextMesh;

        /// <summary>
        /// True while DamageEffect runs; hits that arrive during the half-second flash still add
        /// labels but neither restart nor extend the flash.
        /// </summary>
        private bool damageEffectRunning = false;

        private Camera[] cameraReferences;
        private Camera cameraRef = null;

        // Use this for initialization
        void Start()
        {
            cameraReferences = this.GetComponentsInChildren<Camera>();
            foreach (Camera cam in cameraReferences)
            {
                // Orthographic child cameras are skipped. If several perspective cameras exist,
                // the last one found wins, and cameraRef stays null if there is none.
                if (!cam.orthographic)
                {
                    cameraRef = cam; // player camera found
                }
            }
        }

        public void StartDamageEffect(int pointsLost)
        {
            PlayNegativePointsEffect(pointsLost);
            if (!damageEffectRunning)
                StartCoroutine(DamageEffect());
        }

        IEnumerator DamageEffect ()
        {
            damageEffectRunning = true;
            foreach(GameObject damageVisor in damageVisorList)
            {
                damageVisor.SetActive(true);
                // DontRequireReceiver lets visors without a StartFade method activate without an
                // error.
                damageVisor.SendMessage("StartFade", SendMessageOptions.DontRequireReceiver);
         
            }
            yield return new WaitForSeconds(0.5f);
            foreach(GameObject damageVisor in damageVisorList)
            {
                damageVisor.SetActive(false);
            }
		    damageEffectRunning = false;
	    }

        void PlayNegativePointsEffect(int pointsLostInt)
        {
            foreach (GameObject anchor in negativeBillboardAnchor)
            {
                if (anchor != null)
                {
                    // Create a new "Points Indicator" gameobject and instantiate it.
                    Transform negativePointIndicator = Instantiate(negativePointIndicatorPrefab, anchor.transform.position, anchor.transform.rotation);

                    // Get the "Textmesh" component so we can change the text string.
                    negativeTextMesh = negativePointIndicator.GetComponent<TextMesh>();
                    // For pointsLostInt 25 the label reads "-25 pts".
                    negativeTextMesh.text = "-" + pointsLostInt.ToString() + " pts";

                    // Get the "billboard script" component so we can control the script.
                    negativeBillboard = negativePointIndicator.GetComponent<Target_3DTextBillboard>();
                    // Run the animation on the instantiated object
                    negativeBillboard.PlayPointsAnimation(cameraRef);
                }
            }
        }




    }
}
