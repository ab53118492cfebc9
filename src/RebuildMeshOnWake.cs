/*
 * Calls Verify on every pb_Object on this object and all its descendants, depth first, during
 * Awake.
 */
using UnityEngine;

public class RebuildMeshOnWake : MonoBehaviour
{
	void Awake()
	{
		ReconstructMeshRecursive(transform);
	}

	void ReconstructMeshRecursive(Transform t)
	{
		if(t.GetComponent<pb_Object>())
			t.GetComponent<pb_Object>().Verify();

		foreach(Transform child in t)
			ReconstructMeshRecursive(child);
	}
}
