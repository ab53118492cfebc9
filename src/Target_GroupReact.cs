using UnityEngine;

/// <summary>
/// Polls every frame; once all listened meshes are off it re-sends Activate or Deactivate each
/// frame, which the target guards turn into no-ops.
/// </summary>
public class Target_GroupReact : MonoBehaviour {

	public GameObject[] targetsListeningTo;
	public GameObject[] targetsToReact;

	public bool enableTheseTargets = true;

	// Update is called once per frame
	void Update () {

		//Check list for targets still active
		bool allTargetsOff = true;
		foreach (GameObject go in targetsListeningTo) {
			if (go.GetComponent<MeshRenderer> ().enabled) {
				allTargetsOff = false;
				break;
			}

		}

		//All targets turned off? make these targets move or turn on
		if (allTargetsOff) {
		
			// Every entry in targetsToReact needs a Target_Animation component.
			if (enableTheseTargets) {
			
				foreach (GameObject go in targetsToReact) {
					go.GetComponent<Target_Animation> ().ActivateTarget ();
				}
			
			} else {

				foreach (GameObject go in targetsToReact) {
					go.GetComponent<Target_Animation> ().DeactivateTarget ();
				}
			
			}

		}

	}

}
