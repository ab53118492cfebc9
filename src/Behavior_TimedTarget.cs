using UnityEngine;

/// <summary>
/// Raises and lowers targets[0] and targets[1] in turn. Each move takes moveTime, and a pause of
/// upTime or downTime follows it. Nothing moves until Delay runs.
/// </summary>
public class Behavior_TimedTarget : MonoBehaviour {

	[Tooltip("How long a target stays up")]
	public float upTime = 1.2f;  								 // How long a target stays up
	[Tooltip("How long no targets are visible")]
	public float downTime = 0.4f;						    	// How long a target stays down
	[Tooltip("How much time it takes a target to move between positions")]
	public float moveTime = 0.3f;								// How much time it takes a poster to move

	[Tooltip("Delay before targets start moving after being activated")]
	public float startDelay = 2f;								//Delay before targets start moving after being activated
	[Tooltip("Which target in the array to move up first")]
	public bool moveFirstTarget = true;						    //Check which target in the array to move up first

	public Transform[] targets;             // The currently spawned target
	public GameObject normalTarget;                          //Needed to check if the normal target is still inactive (inactive - don't move posters!)

	private bool begin = false;
	private Vector3 downPos;
	private Vector3 upPos;
	private float startMovementTime;
	private bool isMovingUp = true;
	private float fudgeTime = 0.1f;
	private bool isPairOfTargets = true;

	void Start() {
		// The first two targets set the up and down positions, so the array needs at least two
		// entries.
		upPos = targets[0].localPosition;          			//Poster up position
		downPos = targets[1].localPosition;           		//Poster down position

		foreach (Transform targ in targets) {				//All posters start down
			targ.localPosition = downPos;
		}

		// The first movement starts only after startDelay. Until then begin stays false and Update
		// does nothing.
		Invoke("Delay", startDelay);

		//Check if there is a second target!
		if (!isPairOfTargets) {
			if (moveFirstTarget) {
				Destroy (targets [1].gameObject);
				Transform temp = targets [0];
				targets = new Transform[1];
				targets [0] = temp;
			} else {
				Destroy (targets [0].gameObject);
				Transform temp = targets [1];
				targets = new Transform[1];
				targets [0] = temp;
			}

			moveFirstTarget = true;
		}
	}

	void Update() {
		if (!begin)
			return;

		//normal target is destroyed on death, so make sure posters arent moving after normal target is destroyed
		if (!normalTarget.GetComponent<MeshRenderer>().enabled) {
			return;
		}

		//Once a posters reaches the final location, switch roles and start downtime
		if ((Time.time - startMovementTime - fudgeTime) / moveTime >= 1) {
			begin = false;
			isMovingUp = !isMovingUp;
			// The active target changes only before an upward move, so each target finishes a full
			// up-and-down cycle before the other one starts.
			if (isPairOfTargets && isMovingUp) {
				moveFirstTarget = !moveFirstTarget;
			}

			// Having just finished moving down, wait downTime. Having just finished moving up, the
			// target stays up for upTime.
			if(isMovingUp) {
				Invoke("Delay", downTime);
			} else{
				Invoke("Delay", upTime);
			}

			return;
		}

		Transform t;

		//Dont move both targets at once!
		if (moveFirstTarget) {
			t = targets [0];
		} else {
			t = targets [1];
		}

		//Transition between top and bottom positions based on what is needed
		if (isMovingUp) {
			t.localPosition = Vector3.Lerp(downPos, upPos, (Time.time - startMovementTime) / moveTime);
		} else {
			t.localPosition = Vector3.Lerp(upPos, downPos, (Time.time - startMovementTime) / moveTime);
		}
	}

	void Delay() {
		begin = true;
		startMovementTime = Time.time;
	}
}
