/*
 * Once the Power_Node object goes inactive, spawns explosionPrefab at this transform, hides every
 * child renderer and switches this object off. Being inactive stops further Updates, so this
 * happens once.
 */
using UnityEngine;

public class Node_Powered : MonoBehaviour {

	public GameObject Power_Node;
	public Transform explosionPrefab;

	void Update () {
		if(Power_Node.activeSelf == false){
			explode();
		}
	}

	void explode()
	{
		// Guards against spawning a second explosion within the same frame.
		if (gameObject.activeSelf)
        {
			Instantiate(explosionPrefab,transform.position,transform.rotation);
			Renderer[] rendererComponents = GetComponentsInChildren<Renderer>();
			
			foreach(Renderer component in rendererComponents){
				component.enabled = false;
			}		
			
			gameObject.SetActive(false);
		}
	}
}
