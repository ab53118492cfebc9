/*
 * Moves the object back and forth between its start position and moveTarget's position at speed
 * metres per second while active. It starts on its own at Start, or waits for an outside Activate
 * call. Each arrival flips the direction. In limited mode each arrival also counts as one move,
 * and the object stops after movesPerActivation moves. The counter resets when it stops, while the
 * direction is kept, so the next Activate continues toward the other end.
 */
using UnityEngine;

public class Behavior_OscillateMovement : MonoBehaviour {

    [Tooltip("Where to move to")]
	public Transform moveTarget;

    [Tooltip("How fast to move in meters/second")]
    public float speed = 2;

    private int numberOfMovesSoFar = 0;

	private Vector3 positionA;			
    private Vector3 positionB;
    private bool movingToPositionB = true;
    /// <summary>
    /// Arrival distance in metres; the direction flips inside it without snapping to the exact end
    /// point.
    /// </summary>
    private float threshold = 0.1f;

    [Tooltip("If false, it is assumed this object is being activated by Behavior_TriggerZone")]
    public bool activateOnStart = true;

    private bool isActive;

    [Tooltip("True will override limited MovesPerActivation")]
    public bool oscilateInfinitely = true;

    [Tooltip("How many times to move each time this is activated")]
    public int movesPerActivation = 1;

	void Start () {
        positionA = transform.position;			
        // Both ends are captured once here, so moving moveTarget later has no effect.
        positionB = moveTarget.position;
        if(activateOnStart)
        {
            Activate();
        }
	}
	
	void Update () {
        if(isActive)
        {
            Move();
        }
	}

    void Move()
    {
        if (movingToPositionB)
        {
            // MoveTowards never overshoots; each step is speed times the frame time, e.g. 2 m/s
            // over a 0.02 s frame moves 0.04 m.
            transform.position = Vector3.MoveTowards(transform.position, positionB, Time.deltaTime * speed);
            if (Vector3.Distance(transform.position, positionB) < threshold)
            {
                movingToPositionB = !movingToPositionB;

                if(!oscilateInfinitely)
                {
                    numberOfMovesSoFar++;
                    // With movesPerActivation of 1, each activation makes one trip: the first to
                    // positionB, the next back to positionA.
                    if (numberOfMovesSoFar == movesPerActivation)
                    {
                        numberOfMovesSoFar = 0;
                        Deactivate();
                    }
                }
            }
        }
        else
        {
            transform.position = Vector3.MoveTowards(transform.position, positionA, Time.deltaTime * speed);
            if (Vector3.Distance(transform.position, positionA) < threshold)
            {
                movingToPositionB = !movingToPositionB;

                if(!oscilateInfinitely)
                {
                    numberOfMovesSoFar++;
                    if (numberOfMovesSoFar >= movesPerActivation)
                    {
                        numberOfMovesSoFar = 0;
                        Deactivate();
                    }
                }
            }
        }
    }

    public void Activate()
    {
        isActive = true;
    }

    public void Deactivate()
    {
        isActive = false;
    }
}
