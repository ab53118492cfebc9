/*
 * When a collider with acceptedTag enters, applies one action to every non-null entry of objects:
 * activate, deactivate or destroy. With activateOnlyOnce set, the trigger fires once per instance.
 * Activate and DoAction run the action directly and skip that once-only check.
 */
using UnityEngine;

public class Optimization_LoadObjects : MonoBehaviour 
{
	public enum Action {SetActive, SetInactive, Destroy};
	public Action action = Action.SetActive;
	
	private bool hasBeenActivated = false;
	public bool activateOnlyOnce = true;
	public GameObject[] objects = new GameObject[1];
	public string acceptedTag = "Player";
	
	void OnTriggerEnter(Collider other)
	{
		if(other.tag.Equals(acceptedTag))
		{
			// The tag is checked first, so other objects entering never use up the single
			// activation.
			if(activateOnlyOnce && hasBeenActivated)
				return;
			
			hasBeenActivated = true;
			Activate ();
		}
    }
    
	// Activate the action directly, for callers that don't use triggers
	public void Activate()
	{
		DoAction();
	}
	
	public void DoAction()
	{
		switch(action)
		{
			case Action.SetActive:
				foreach (GameObject onObject in objects)
				{
					if(onObject != null)
						onObject.SetActive(true);
				}
				break;
			case Action.SetInactive:
				foreach (GameObject onObject in objects)
				{
					if(onObject != null)
						onObject.SetActive(false);
				}
				break;
			case Action.Destroy:
				foreach (GameObject onObject in objects)
				{
					if(onObject != null)
						Destroy (onObject);
				}
				break;
		}
	}
}
