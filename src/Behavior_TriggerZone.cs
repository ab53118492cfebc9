using UnityEngine;

public class Behavior_TriggerZone : MonoBehaviour {

	public bool activateOnlyOnce;
	public float delayTime;
	[Tooltip("True will activate objects, false will deactivate")]
	public bool activationTrigger=true;
	[Tooltip("Array of all objects to be activated/deactivated")]
	public GameObject[] objects;
	[Tooltip("If true, only objects of the specified tag can trigger this")]
	public bool activateOnlyByTag = true;
	public string acceptedTriggerTag = "Player";


	private bool hasBeenTriggered=false;


	/// <summary>
	/// Runs when a collider enters the zone. With activateOnlyOnce off, every accepted entry
	/// schedules its own DoAction, so repeated entries repeat the action.
	/// </summary>
	void OnTriggerEnter(Collider other){
		//not activated yet
		if (activateOnlyOnce && hasBeenTriggered)
			return;
		//has the appropriate tag
		if (activateOnlyByTag) {
			if (!other.tag.Equals (acceptedTriggerTag))
				return;
		}


		// This is set as soon as the trigger is accepted, before the delay. A second entry during
		// delayTime is then already rejected when activateOnlyOnce is on.
		hasBeenTriggered = true;
		Invoke ("DoAction", delayTime);
	}

	void DoAction(){
		//we call this at the end of a "delay", not in the update function, for a more robust implementation 
		if (activationTrigger) {
			// Each component type is checked on its own, so an object carrying several of these
			// scripts has every one of them switched.
			foreach(GameObject obj in objects){
				//if a turret, activate turret
				if (obj.GetComponent<Behavior_Turret>() != null) {
					obj.GetComponent<Behavior_Turret> ().ActivateTurret ();
				} 
				//if a door, activate door
				if (obj.GetComponent<Behavior_Door>() != null) {
					obj.GetComponent<Behavior_Door> ().ActivateDoor ();
				} 
				//if a targzet animat5ition, activate
				if (obj.GetComponent<Target_Animation>() != null) {
					obj.GetComponent<Target_Animation> ().ActivateTarget ();
				}

				//if we are an oscillation mover, all activate
				if (obj.GetComponent<Behavior_OscillateMovement>() != null) {
					obj.GetComponent<Behavior_OscillateMovement> ().Activate ();
				}

				//if we are a laser on a turret, activate
				if (obj.GetComponent<Behavior_TurretLaser>() != null) {
					obj.GetComponent<Behavior_TurretLaser> ().Activate ();
				}

				if (obj.GetComponent<Behavior_TurretDrone>() != null) {
					obj.GetComponent<Behavior_TurretDrone> ().Activate ();
				}
		
			}
		} else {
			foreach(GameObject obj in objects){
				//if a turret, deactivate turret
				if (obj.GetComponent<Behavior_Turret>() != null) {
					// false means the turret only powers down. It is not destroyed and no
					// explosion spawns.
					obj.GetComponent<Behavior_Turret> ().DeactivateTurret (false);
				} 
				//if a door, deactivate door
				if (obj.GetComponent<Behavior_Door>() != null) {
					obj.GetComponent<Behavior_Door> ().DeactivateDoor ();
				} 
				//if a target animation, deactivate
				if (obj.GetComponent<Target_Animation>() != null) {
					obj.GetComponent<Target_Animation> ().DeactivateTarget ();
				}
						
				//if we are an oscillation mover, deactivate
				if (obj.GetComponent<Behavior_OscillateMovement>() != null) {
					obj.GetComponent<Behavior_OscillateMovement> ().Deactivate ();
				}
						
				//if we are a laser on a turret, deactivate
				if (obj.GetComponent<Behavior_TurretLaser>() != null) {
					obj.GetComponent<Behavior_TurretLaser> ().Deactivate ();
				}

				if (obj.GetComponent<Behavior_TurretDrone>() != null) {
					obj.GetComponent<Behavior_TurretDrone> ().Deactivate ();
				}
		
			}
		}
	}
}
