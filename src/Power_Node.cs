/*
 * Switches this node off, with an explosion when Explode is set, once every child Target_IsShot
 * that is not of type ETT_Negative_Any has its MeshRenderer disabled. Targets of that type never
 * keep the node alive. A node with no counted targets goes off on its first Update, and once
 * inactive it stops updating.
 */
using UnityEngine;

public class Power_Node : MonoBehaviour {

	public Transform turretExplosion; 
	private Target_IsShot[] targets;
	public bool Explode = true;

	void Start () {
		// Gathered once at Start; this also includes a Target_IsShot on this object itself.
		targets = gameObject.GetComponentsInChildren<Target_IsShot> ();
	}
	
	void Update () {
		bool AllDestroyed = true;
		foreach (Target_IsShot target in targets) {
			// Every gathered target needs a MeshRenderer for this check.
			if (target.gameObject.GetComponent<MeshRenderer>().enabled == true && target.targetType != ScoringSystem.ETargetType.ETT_Negative_Any) {
				AllDestroyed = false;
			}
		}

		if (AllDestroyed) {
			DestroyNode ();
		}
	}

	void DestroyNode(){
		if (Explode) {
			Instantiate (turretExplosion, transform.position, transform.rotation);
			gameObject.SetActive (false);
		} else {
			gameObject.SetActive (false);
		}
	}
}
