using UnityEngine;

public class DroneLaunch : MonoBehaviour {
	
	public GameObject Go_To;
	public GameObject Drone;
	public float Speed;
	private Vector3 PosA;
	private Vector3 PosB;
	private Vector3 CurrentTarget;
	private Vector3 CurrentPos;
	private bool IsMoving; // the platform is moving
	public bool IsBiDirectional = true;
	
	private float Epsilon = 0.1f;  // error margin when checking whether the target is reached

	// Use this for initialization
	void Start () {
		PosA = Drone.transform.position;
		PosB = Go_To.transform.position;
		CurrentTarget = PosB;
		IsMoving = false;
	}
	
	// Update is called once per frame
	void Update () {
		// Read every frame so MovePlatform works from this frame's position.
		CurrentPos = Drone.transform.position;
		
		if(IsMoving){
			MovePlatform();			
		}
	}

	
	
	void MovePlatform(){ // automatically switches the target when it is reached
		// Within 0.1 units of the target, motion stops until the player enters the trigger again.
		if(Mathf.Abs(Vector3.Distance(CurrentPos, CurrentTarget)) < Epsilon) { 	// keeps a small distance between the current position and PosA or PosB
			IsMoving = false;
			if(IsBiDirectional){
				SwitchTarget();
			}			
		}else{
			// Speed is in units per second.
			Drone.transform.position = Vector3.MoveTowards(CurrentPos, CurrentTarget, Speed * Time.deltaTime);
		}
	}

	
	
	/// <summary>
	/// After switching, PosA is the end just reached and CurrentTarget equals PosB, so each trip
	/// alternates ends.
	/// </summary>
	void SwitchTarget(){
		if(CurrentTarget == PosA){
			CurrentTarget = PosB;	
		}else{
			CurrentTarget = PosA;
		}
		Vector3 tempVector = PosA;
		PosA = PosB;
		PosB = tempVector;
	}
	
	
	void OnTriggerEnter(Collider other){
		if(other.tag == "Player"){
			// Without IsBiDirectional the target stays on the reached end, so a later entry stops
			// again at once.
			IsMoving = true;
		}
	}    
} 
