/*
 * Each frame, counts the targets whose MeshRenderer is disabled. On the first frame they all are,
 * it turns off every renderer and collider gathered at Start and plays RemoveSound a single time.
 */
using UnityEngine;

/*
 * Disables the barrier's renderers and colliders once all targets are dead,
 * leaving the barrier object itself active
 */

[RequireComponent(typeof(AudioSource))]
public class RemoveBarrierLoop : MonoBehaviour
{

    public AudioSource RemoveSound;
    public GameObject[] targets;

    private Renderer[] childrenRenderers;
    private Collider[] childrenColliders;

    private bool hasBeenDisabled;

    void Start()
    {
        // RequireComponent ensures an AudioSource exists here; it replaces any RemoveSound set in
        // the inspector.
        RemoveSound = GetComponent<AudioSource>();
        // Gathered once at Start, so children added later are not hidden; this object's own
        // renderer and collider are included.
        childrenRenderers = GetComponentsInChildren<Renderer>();
        childrenColliders = GetComponentsInChildren<Collider>();
    }

    void Update()
    {
        int numberOfTargetsDead = 0;
        for (int i = 0; i < targets.Length; i++)
        {
            if (!targets[i].GetComponent<MeshRenderer>().enabled)
            {
                numberOfTargetsDead++;
            }

            // The check sits inside the loop, so it can only pass at the last index, e.g. with 2
            // dead targets the count reaches 2 at i = 1. An empty target list therefore never
            // removes the barrier.
            if (numberOfTargetsDead == targets.Length)
            {
                if (!hasBeenDisabled)
                {
                    foreach (Renderer component in childrenRenderers)
                    {
                        component.enabled = false;
                    }

                    foreach (Collider component in childrenColliders)
                    {
                        component.enabled = false;
                    }

                    PlaySound();
                    // Latched so the sound plays once and the parts stay off even if a target's
                    // renderer turns back on.
                    hasBeenDisabled = true;
                }
            }
        }
    }

    void PlaySound()
    {
        RemoveSound.Play();
    }
}
