using UnityEngine;

namespace Lorvirex
{
    public class DisableCollider : MonoBehaviour
    {
        public GameObject turret;
        private BoxCollider bCollider;

        // Use this for initialization
        void Start()
        {
            bCollider = GetComponent<BoxCollider>();
        }

        // Update is called once per frame
        void Update()
        {
            // Turret must be assigned; once it is inactive the collider stays off, since nothing
            // here re-enables it.
            if (!turret.gameObject.activeSelf)
            {
                bCollider.enabled = false;
            }
        }
    }
}
