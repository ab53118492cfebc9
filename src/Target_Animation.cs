using UnityEngine;

public class Target_Animation : MonoBehaviour {

	public GameObject[] childTargets;
	private Target_IsShot[] scripts;
	private bool hasBeenActivated;
	public bool isActive;
	private Animator anim;

	public bool activateOnlyOnce = true;
	public bool activeOnStart = true;

	// Use this for initialization
	void Start () {

		//Get animator container
		anim = GetComponent<Animator>();

		//Get all scripts from this target's children
		scripts = new Target_IsShot[childTargets.Length];
		for (int i = 0; i < childTargets.Length; i++) {
			scripts[i] = childTargets[i].GetComponent<Target_IsShot>();
		}
			
        Setup();

		if (activeOnStart) {
			ActivateTarget ();
		} else {
			DeactivateTarget ();
		}

    }
    	

	/// <summary>
	/// Any child with its mesh still enabled keeps the group active; an empty childTargets counts
	/// as all hit.
	/// </summary>
	void Update(){

		if (!isActive)
			return;

		bool allHit = true;

		foreach (GameObject go in childTargets) {
			if (go.GetComponent<MeshRenderer> ().enabled) {
				allHit = false;
				break;
			}

		}

		//All targets hit, turn target off
		if (allHit) {
		
			DeactivateTarget ();
			// Blocks any later ActivateTarget call once every child has been hit.
			activateOnlyOnce = true;

		}

	}

	//Activate target
	public void ActivateTarget(){

		// Without an Animator, isActive stays false and hasBeenActivated is never set, so only the
		// child scripts get enabled.
		if (isActive)
			return;

		//Don't allow reactivation only ONCE!
		if (activateOnlyOnce && hasBeenActivated) {
			return;
		}

		//Animate in
		if (anim != null) {
			isActive = true;
			anim.SetTrigger ("Activate");
			hasBeenActivated = true;

		}

		//Activate child target scripts
		foreach (Target_IsShot shotScript in scripts) {
			shotScript.enabled = true;
		}

	}

	//Deactivate target
	public void DeactivateTarget(){

		if (!isActive)
			return;

		isActive = false;

		//Animate out
		if (anim != null) {
			// Trigger names must match the Animator's parameters.
			anim.SetTrigger ("Deactivate");
		}

		//Activate child target scripts
		foreach (Target_IsShot shotScript in scripts) {
			shotScript.enabled = true;
		}

	}

    //Script setup, activate meshes, etc.
    private void Setup() {

        foreach (Target_IsShot shotScript in scripts)
        {
            shotScript.enabled = activeOnStart;
        }

    }

}
