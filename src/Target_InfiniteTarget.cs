using UnityEngine;

public class Target_InfiniteTarget : MonoBehaviour {

	public GameObject[] targetsListeningTo;
	public GameObject newTarget;
	public Transform[] targetSpawnLocation;
	public float delayTime = 5.0f;
	public GameObject barrierToMove;
	private bool doOnce;

	public bool activateTheseTargets = true;

	// Use this for initialization
	void Start () {

		//We only need the length of the spawn location array, allocate the same size as array
		targetsListeningTo = new GameObject[targetSpawnLocation.Length];

		//Start spawning targets for respective spawn locations
		for (int i = 0; i < targetSpawnLocation.Length; i++) {
		
			GameObject target = Instantiate (
				newTarget, targetSpawnLocation [i].position,
				targetSpawnLocation [i].rotation);

			// The spawned targets stay in the scene after a hit so their disabled meshes can be
			// polled.
			target.GetComponentInChildren<Target_IsShot> ().destroyOnHit = false;

			targetsListeningTo [i] = target;

		}

		//Start Checking
		InvokeRepeating ("CheckTargets", 5.0f, delayTime);


	}

	void Update(){
	}

	/// <summary>
	/// Respawns the whole set only when every listened target's mesh is off; one visible target
	/// defers it to the next check.
	/// </summary>
	private void CheckTargets(){

		//Get all listening targets and check if any are active
		for(int i = 0; i < targetsListeningTo.Length; ++i) {
		
			//Get the target
			GameObject target = targetsListeningTo[i].GetComponentInChildren<Target_IsShot>().gameObject;
			MeshRenderer targetMesh = target.GetComponent<MeshRenderer> ();

			//If we find targets that are active already, just return
			if (targetMesh.enabled) {
				return;
			}

		}

		//If we get to this point the targets are all deactivated, turn them back on
		for(int i = 0; i < targetsListeningTo.Length; ++i) {
		
			GameObject oldTarget = targetsListeningTo[i];

			GameObject target = Instantiate (
				newTarget, targetSpawnLocation [i].position,
				targetSpawnLocation [i].rotation);

			target.GetComponentInChildren<Target_IsShot> ().destroyOnHit = false;

			targetsListeningTo [i] = target;

			Destroy (oldTarget);

			// doOnce makes the door open only on the first respawn, though this is called per
			// target.
			MoveBarrier ();

		}

		}

	void MoveBarrier(){

		if (!doOnce && barrierToMove.GetComponent<Behavior_Door>() != null) {
			barrierToMove.GetComponent<Behavior_Door>().ActivateDoor();
			doOnce = true;
		}

	}

}
