/*
 * Waits until every listed target has its MeshRenderer disabled, then after delayTime activates or
 * deactivates each reacting object through its supported components. It also switches that
 * GameObject itself on or off to match. hasBeenDisabled makes sure DoAction is queued only once.
 * hasBeenActivated then has the next Update remove this component.
 */
using UnityEngine;

public class Behavior_DetectTargetDeath : MonoBehaviour {

	/// <summary>
	/// A target counts as dead while its MeshRenderer is disabled; every entry needs a
	/// MeshRenderer.
	/// </summary>
	public GameObject[] targetsListeningTo;	
	public GameObject[] objectsThatReact;	
    public float delayTime;
    private bool hasBeenActivated;
    /// <summary>
    /// Latches on the first frame that all targets are seen dead, so a renderer turning back on
    /// later cannot queue DoAction a second time.
    /// </summary>
    private bool hasBeenDisabled;
    public bool activateTheseObjectsOnDeath = true;

	void Update () {
        if (hasBeenActivated)
        {
            Destroy(this);
        }

        bool shouldReact = false;
        int numberOfTargetsDead = 0;

		// The count builds up across the loop, so the all-dead test can only pass at the last
		// index. For example, with 3 dead targets the count reaches 3 at i = 2. An empty array
		// never enters the loop and so never reacts.
		for(int i=0 ; i<targetsListeningTo.Length ; i++)
        {
			if (!targetsListeningTo[i].GetComponent<MeshRenderer>().enabled) {
				numberOfTargetsDead++;
			}

			if (numberOfTargetsDead == targetsListeningTo.Length && !hasBeenDisabled) {
				shouldReact = true;
                hasBeenDisabled = true;
			}
		}

        if (shouldReact)
        {
            // Queued a single time, since shouldReact is true only on the frame that set
            // hasBeenDisabled.
            Invoke("DoAction", delayTime);
        }
	}

    void DoAction()
    {
        hasBeenActivated = true;

        if (activateTheseObjectsOnDeath)
        {
            foreach (GameObject obj in objectsThatReact)
            {
                if (obj.GetComponent<Behavior_Turret>() != null)
                {
                    obj.GetComponent<Behavior_Turret>().ActivateTurret();
                }

                if (obj.GetComponent<Behavior_Door>() != null)
                {
                    obj.GetComponent<Behavior_Door>().ActivateDoor();
                }

                if (obj.GetComponent<Target_Animation>() != null)
                {
                    obj.GetComponent<Target_Animation>().ActivateTarget();
                }

                if (obj.GetComponent<Behavior_OscillateMovement>() != null)
                {
                    obj.GetComponent<Behavior_OscillateMovement>().Activate();
                }

                if (obj.GetComponent<Behavior_TurretLaser>() != null)
                {
                    obj.GetComponent<Behavior_TurretLaser>().Activate();
                }

                if (obj.GetComponent<Behavior_TurretDrone>() != null)
                {
                    obj.GetComponent<Behavior_TurretDrone>().Activate();
                }

                if (obj.GetComponent<Optimization_LoadObjects>() != null)
                {
                    obj.GetComponent<Optimization_LoadObjects>().DoAction();
                }

                // GetComponent also finds components on inactive objects, so the calls above still
                // reach an object that is only switched on here.
                if (!obj.gameObject.activeSelf)
                {
                    obj.gameObject.SetActive(true);
                }  
            }
        }
        else
        {
            foreach (GameObject obj in objectsThatReact)
            {
                if (obj.GetComponent<Behavior_Turret>() != null)
                {
                    obj.GetComponent<Behavior_Turret>().DeactivateTurret(false);
                }

                if (obj.GetComponent<Behavior_Door>() != null)
                {
                    obj.GetComponent<Behavior_Door>().DeactivateDoor();
                }

                if (obj.GetComponent<Target_Animation>() != null)
                {
                    obj.GetComponent<Target_Animation>().DeactivateTarget();
                }

                if (obj.GetComponent<Behavior_OscillateMovement>() != null)
                {
                    obj.GetComponent<Behavior_OscillateMovement>().Deactivate();
                }

                if (obj.GetComponent<Behavior_TurretLaser>() != null)
                {
                    obj.GetComponent<Behavior_TurretLaser>().Deactivate();
                }

                if (obj.GetComponent<Behavior_TurretDrone>() != null)
                {
                    obj.GetComponent<Behavior_TurretDrone>().Deactivate();
                }

                if (obj.GetComponent<Optimization_LoadObjects>() != null)
                {
                    obj.GetComponent<Optimization_LoadObjects>().DoAction();
                }

                // The object is switched off after the component calls, so those calls run while
                // it is still active.
                if (obj.gameObject.activeSelf)
                {
                    obj.gameObject.SetActive(false);
                }
            }
        }        
    }
}
