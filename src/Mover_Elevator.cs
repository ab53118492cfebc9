/*
 * Carries the player between the start position and Go_To's position. A player entering is
 * parented to the elevator and starts the ride. On arrival the elevator stops and, when
 * bidirectional, swaps its ends so the next ride goes back. Leaving restores the player's earlier
 * parent. A one-way elevator that has already arrived stops again on the next frame.
 */
using UnityEngine;

public class Mover_Elevator : MonoBehaviour {

    public GameObject Go_To;
    public float Speed;
    private Vector3 PosA;
    private Vector3 PosB;
    private Vector3 CurrentTarget;
    private Vector3 CurrentPos;
    /// <summary>
    /// Arrival tolerance in metres; the elevator stops within it without snapping to the target.
    /// </summary>
    private float Epsilon = 0.1f;
    private bool IsMoving;
    public bool IsBiDirectional = true;
    private Transform objectParentTransform;

	void Start () {
        PosA = gameObject.transform.position;
        PosB = Go_To.transform.position;
        CurrentTarget = PosB;
        IsMoving = false;
	}
	
	void Update () {
        CurrentPos = gameObject.transform.position;
        if (IsMoving == true)
        {
            MovePlatform();
        }
	}

    void MovePlatform()
    {
        if (Mathf.Abs(Vector3.Distance(CurrentPos, CurrentTarget)) < Epsilon)
        {
            IsMoving = false;
            if (IsBiDirectional == true)
            {
                SwitchTarget();
            }
        }
        else
        {
            gameObject.transform.position = Vector3.MoveTowards(CurrentPos, CurrentTarget, Speed * Time.deltaTime);
        }
    }

    /// <summary>
    /// Trace, starting with PosA = start and PosB = Go_To: arriving at Go_To sets CurrentTarget to
    /// start, then the swap makes PosA = Go_To and PosB = start. After each switch, CurrentTarget
    /// equals PosB and PosA is the end just reached.
    /// </summary>
    void SwitchTarget()
    {
        if (CurrentTarget == PosA)
        {
            CurrentTarget = PosB;
        }
        else
        {
            CurrentTarget = PosA;
        }
        Vector3 tmpPos = PosA;
        PosA = PosB;
        PosB = tmpPos;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            // The player's previous parent is saved so that OnTriggerExit can put it back.
            objectParentTransform = other.gameObject.transform.parent;
            other.gameObject.transform.SetParent(transform);
            IsMoving = true;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            other.gameObject.transform.SetParent(objectParentTransform);
        }
    }
}
