/*
 * Fires the lift_trigger_dn animator trigger the first time a Player-tagged collider enters; later
 * entries do nothing.
 */
using UnityEngine;

public class LiftTrigger : MonoBehaviour {

	private Animator anim;									//	The internal Animator
	private bool doOnce;

	void Start(){
		anim = GetComponent<Animator>();
	}
	
	void Update () {
	
	}

	void OnTriggerEnter(Collider other){
		if(other.tag == "Player" && !doOnce){
			anim.SetTrigger("lift_trigger_dn");
			doOnce = true;
		}
	}
}
