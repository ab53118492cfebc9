/*
 * Watches a set of objects and, once none of them counts as alive, waits delayTime seconds and
 * then either activates or deactivates every reacting object. It does this by calling the matching
 * method on each supported component the object has. A listened object counts as dead when it has
 * been destroyed, or while its Behavior_Turret reports not alive. After DoAction has run, the next
 * Update removes this component, so the reaction is meant to happen a single time.
 */
using UnityEngine;

public class Behavior_DetectDeath : MonoBehaviour {

	/// <summary>
	/// An entry that is still present but has no Behavior_Turret has no alive check, so it keeps
	/// the reaction from ever firing.
	/// </summary>
	public GameObject[] objectsListeningTo;	
	public GameObject[] objectsThatReact;	
    /// <summary>
    /// Set by DoAction; the following Update then destroys this component.
    /// </summary>
    private bool hasBeenActivated;
    /// <summary>
    /// Seconds between every listened object being dead and DoAction running.
    /// </summary>
    public float delayTime;
    /// <summary>
    /// True runs the activate calls on the reacting objects, false runs the matching deactivate
    /// calls.
    /// </summary>
    public bool activateTheseObjectsOnDeath = true;

	void Update () {
        if (hasBeenActivated)
        {
            // Only this component is removed; the GameObject and the objects it reacted on are
            // left as they are.
            Destroy(this);
        }

        // Starts true, so an empty listen list reacts on the first frame; any living entry clears
        // it.
        bool shouldReact = true;

        foreach(GameObject obj in objectsListeningTo)
        {
            if (obj != null)
            {
                if (obj.GetComponent<Behavior_Turret>() != null)
                {
                    if (obj.GetComponent<Behavior_Turret>().GetAlive())
                    {
                        shouldReact = false;
                    }
                }
                else
                {
                    shouldReact = false;
                }
            }
        }

        // This stays true every frame until DoAction runs, so Invoke is queued only while none is
        // pending.
        if (shouldReact && !IsInvoking("DoAction"))
        {
           Invoke("DoAction", delayTime);
        }
	}

    /// <summary>
    /// Runs from Invoke. An object carrying several supported components gets each of their methods
    /// called in turn.
    /// </summary>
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
                    // Optimization_LoadObjects gets the same DoAction call on both the activate
                    // and the deactivate branch.
                    obj.GetComponent<Optimization_LoadObjects>().DoAction();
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
            }
        }

        

    }
}
