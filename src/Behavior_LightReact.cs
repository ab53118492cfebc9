/*
 * Shows the red material from Start and switches to green once no target's MeshRenderer is
 * enabled. Nothing sets it back to red, and an empty target list turns it green on the first
 * frame.
 */
using UnityEngine;

public class Behavior_LightReact : MonoBehaviour {

	public GameObject[] targets;
    public Material materialGreen;
    public Material materialRed;

    void Start () {
        GetComponent<MeshRenderer>().material = materialRed;    
	}
	
	void Update () {
	    bool shouldReact = true;

        foreach(GameObject target in targets)
        {
            if (target.GetComponent<MeshRenderer>().enabled == true)
            {
                shouldReact = false;
            }
        }

        if (shouldReact)
        {
            GetComponent<MeshRenderer>().material = materialGreen;
        }
	}
}
