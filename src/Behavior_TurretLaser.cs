/*
 * Shows or hides a laser beam object; it starts hidden unless startLaserOn is set, and Activate
 * and Deactivate toggle it afterwards.
 */
using UnityEngine;

public class Behavior_TurretLaser : MonoBehaviour {

	public GameObject laserBeam;                          //Object that is the laser beam
	[Tooltip("Set to true if Turret should activate immediately")]
	public bool startLaserOn;

	void Start () {
		if(!startLaserOn)
			Deactivate();
	}
	
	public void Activate() {
		laserBeam.SetActive (true);
	}

	public void Deactivate() {
		laserBeam.SetActive (false);
	}

}
