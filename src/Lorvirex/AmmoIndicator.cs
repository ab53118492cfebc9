/*
 * Shows an ammo count on a gun model by shifting the main texture of one material. Start finds an
 * active object tagged Gun and keeps its renderer's second material. UpdateAmmoMaterial then uses
 * the count as an index into a table of texture offsets and applies that entry. Before Start has
 * run, the material is null and updates do nothing.
 */
using UnityEngine;

namespace Lorvirex {
    public class AmmoIndicator : MonoBehaviour
    {
        /// <summary>
        /// Start overwrites this with an active object tagged Gun, so any value set in the
        /// Inspector is replaced.
        /// </summary>
        public GameObject smgBody; // SMG BODY GAMEOBJECT. DRAG SMG BODY Here
        private Material ammoIndicatorMat; // AMMO INDICATOR MATERIAL

        // OFFSETS FOR SHOWING LED
        private Vector2[] offsets =   {
                                      new Vector2 (0.8f, 0.2f),
                                      new Vector2 (0.6f, 0.4f),
                                      new Vector2 (0.4f, 0.4f),
                                      new Vector2 (0.2f, 0.4f),
                                      new Vector2 (0f, 0.4f),
                                      new Vector2 (0.8f, 0.4f),
                                      new Vector2 (0.6f, 0.6f),
                                      new Vector2 (0.4f, 0.6f),
                                      new Vector2 (0.2f, 0.6f),
                                      new Vector2 (0f, 0.6f),
                                      new Vector2 (0.8f, 0.6f),
                                      new Vector2 (0.6f, 0.8f),
                                      new Vector2 (0.4f, 0.8f),
                                      new Vector2 (0.2f, 0.8f),
                                      new Vector2 (0f, 0.8f),
                                      new Vector2 (0.8f, 0.8f),
                                      new Vector2 (0.6f, 0f),
                                      new Vector2 (0.4f, 0f),
                                      new Vector2 (0.2f, 0f),
                                      new Vector2 (0f, 0f),
                                      new Vector2 (0.8f, 0f)};


        // Use this for initialization
        void Start()
        {
            // FIND THE SMG BODY BY USING GAMEOBJECT TAG
            smgBody = GameObject.FindGameObjectWithTag("Gun");

            // GET AMMO INDICATOR MATERIAL
            ammoIndicatorMat = smgBody.GetComponent<Renderer>().materials[1];
        }

        /// <summary>
        /// The table has 21 entries, so only counts 0 through 20 have one. Every value is a
        /// multiple of 0.2, so each step moves the texture by a fifth; for example, 3 ammo gives
        /// offsets[3] = (0.2, 0.4).
        /// </summary>
        public void UpdateAmmoMaterial(int ammo)
        {
            // A negative count leaves the current offset in place.
            if (ammoIndicatorMat != null && offsets != null && ammo >= 0)
            {
                ammoIndicatorMat.SetTextureOffset ("_MainTex", offsets[ammo]);
            }
        }
    }
}
