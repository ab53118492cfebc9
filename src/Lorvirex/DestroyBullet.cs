/*
 * Removes its object a set number of seconds after it starts.
 */
using UnityEngine;

namespace Lorvirex {
    public class DestroyBullet : MonoBehaviour
    {
        public float delay = 5.0f;

        // Use this for initialization
        void Start()
        {
            Destroy (gameObject, delay);
        }
    }
}
