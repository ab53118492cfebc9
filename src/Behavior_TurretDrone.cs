/*
 * Binds a patrolling drone to a turret: patrolling stays off until Activate, which also powers up
 * the turret, and once the turret reports it is dead, Update explodes and destroys the drone.
 */
using UnityEngine;

public class Behavior_TurretDrone : MonoBehaviour {

	[Tooltip("Set to true if Turret should activate immediately")]
	public bool activeOnStart;
	public GameObject turret;
	public GameObject explosion;

	private Behavior_Turret turretScript;
	private bool isActive;


	void Start () {
		isActive=activeOnStart;
		turretScript = turret.GetComponent<Behavior_Turret> ();
		//ignore turret being shot!
		if(!isActive)
			GetComponent<Behavior_Patrol> ().enabled=false;
	}

	void Update () {
		if (turretScript != null) {
			if (!turretScript.GetAlive ())
				Deactivate ();
		}
	}

	public void Activate() {
		if(turretScript!=null)
			turretScript.ActivateTurret();
		// Patrolling starts even without a turret script, since only the turret call is
		// null-guarded.
		GetComponent<Behavior_Patrol> ().enabled = true;
	}

	//turret does its thing inside
	public void Deactivate() {
		Instantiate (explosion, transform.position, Quaternion.identity);
		Destroy (gameObject);
	}
}
