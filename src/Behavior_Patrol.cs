/*
 * Moves the object in an endless loop through the positions of nodesParent's transforms, which are
 * captured at Start before those node objects are destroyed. GetComponentsInChildren includes
 * nodesParent's own transform, so its position is node 0 and the parent itself is destroyed too.
 * The first approach uses initialMoveSpeed, and every later leg uses moveSpeed.
 */
using UnityEngine;

public class Behavior_Patrol : MonoBehaviour {

	public Transform nodesParent;
	private Vector3[] nodePositions;
	private int currentNode =0;
	public float moveSpeed = 3.0f;
    public float initialMoveSpeed = 3.0f;
	private float thresholdDistance = 0.1f;

    private bool isFirstNode = true;

	void Start () {
		Transform[] nodeTransforms = nodesParent.GetComponentsInChildren<Transform> ();

		nodePositions = new Vector3[nodeTransforms.Length];

		for(int i=0 ; i<nodeTransforms.Length ; i++)
		{
			nodePositions[i] = nodeTransforms[i].position;
		}
			
		foreach(Transform child in nodeTransforms)
        {
		     Destroy(child.gameObject);
		}
	}

	void Update () {
        // Reaching a node within thresholdDistance advances the index, wrapping after the last,
        // e.g. with 4 nodes the order is 0, 1, 2, 3, 0.
        if (Vector3.Distance (transform.position, nodePositions [currentNode]) < thresholdDistance) {
            if (isFirstNode)
            {
                // Cleared on reaching node 0, so only the first approach uses initialMoveSpeed.
                isFirstNode = false;
            }

            currentNode++;
			if (currentNode == nodePositions.Length) {
				currentNode = 0;
			}
		}

        if (isFirstNode)
        {
            transform.position = Vector3.MoveTowards(transform.position, nodePositions[currentNode], initialMoveSpeed * Time.deltaTime);
        }
        else
        {
            transform.position = Vector3.MoveTowards(transform.position, nodePositions[currentNode], moveSpeed * Time.deltaTime);
        }

	}
}
