/*
 * Once every listed target object is inactive, fires the lift_trigger_up animation and switches
 * off both rails. doOnce keeps this to a single time, and an empty target list fires it on the
 * first frame.
 */
using UnityEngine;

public class LiftTarget : MonoBehaviour {

	private Animator anim;									//	The internal Animator
	public GameObject[] targets;
	private bool doOnce;
	public GameObject rail1;
	public GameObject rail2;

	void Start(){
		anim = GetComponent<Animator>();
	}
	
	void Update () {
		int deadTargets = 0;
		for(int i=0 ; i<targets.Length ; i++){
			if(!targets[i].activeSelf){
				deadTargets++;
			}
		}
		if(deadTargets == targets.Length && !doOnce){
			anim.SetTrigger("lift_trigger_up");
			rail1.SetActive(false);
			rail2.SetActive(false);
			doOnce = true;
		}
	}
}
