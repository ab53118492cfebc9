/*
 * On the first Player entry, sets every listed object active or inactive according to setActive.
 * Null entries are skipped, and hasBeenActivated makes later entries do nothing.
 */
using UnityEngine;

public class Optimization_SetActive : MonoBehaviour {

    public GameObject[] objects;

    [Tooltip("If true, will enable all gameobjects.")]
    public bool setActive;

    private bool hasBeenActivated;

    void OnTriggerEnter(Collider other)
    {
        if (other.tag.Equals("Player"))
        {
            if (hasBeenActivated)
            {
               return;
            }

            hasBeenActivated = true;

            foreach (GameObject obj in objects)
            {
                if (obj != null)
                {
                    obj.SetActive(setActive);
                }
            }
        }
    }
}
