/*
 * Destroys this particle object once its ParticleSystem's configured duration has passed, counting
 * from Start.
 */
using UnityEngine;

public class Behavior_DestroyParticle : MonoBehaviour {
	void Start () {
        Destroy(this.gameObject, GetComponent<ParticleSystem>().duration);
	}
}
