/*
 * Carries the player between the start position and Go_To's position without parenting. Each
 * moving frame, it adds the platform's own displacement to the player's position. Entry records
 * the starting point, shows the entry railing, plays the sound and starts the ride. On arrival a
 * bidirectional platform swaps ends as in SwitchTarget. A one-way platform instead hides the exit
 * railing and stops the sound. Leaving the trigger clears the player reference, so the player is
 * no longer moved.
 */
using UnityEngine;

public class Moving_Platform : MonoBehaviour {

    public GameObject Go_To;
    public float Speed;
    private Vector3 PosA;
    private Vector3 PosB;
    private Vector3 CurrentTarget;
    private Vector3 CurrentPos;
    private float Epsilon = 0.1f;
    private bool IsMoving;
    public bool IsBiDirectional = true;
    public GameObject EntryRailing;
    public GameObject ExitRailing;

    private AudioSource PlatformSound;

    private Transform playerTransform;

    private Vector3 lastPosition;
    private Vector3 positionDelta;

    

    void Start()
    {
        PosA = gameObject.transform.position;
        PosB = Go_To.transform.position;
        CurrentTarget = PosB;
        IsMoving = false;
        PlatformSound = GetComponent<AudioSource>();
    }
	
	void Update () {
        CurrentPos = gameObject.transform.position;
        if (IsMoving == true)
        {
            MovePlatform();
        }
	}

    void FixedUpdate()
    {
        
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
            else
            {
                // On a one-way platform the exit railing is hidden on arrival; EntryRailing stays
                // active.
                ExitRailing.SetActive(false);
                PlatformSound.Stop();
            }

        }
        else
        {
            gameObject.transform.position = Vector3.MoveTowards(CurrentPos, CurrentTarget, Speed * Time.deltaTime);
        }

        if (IsMoving)
        {
            // Delta is measured after this frame's step. Since lastPosition is reset on entry, the
            // first delta counts only movement since entering, e.g. from y = 0 to y = 0.05 raises
            // the player 0.05.
            positionDelta = transform.position - lastPosition;
            lastPosition = transform.position;

            if (playerTransform != null)
            {
                playerTransform.position += positionDelta;
            }        
        }
    }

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
            // Resetting here keeps the platform's movement before this entry out of the first
            // delta.
            lastPosition = transform.position;
            positionDelta = Vector3.zero;

            playerTransform = other.gameObject.transform;
            EntryRailing.SetActive(true);
            PlatformSound.Play();
            IsMoving = true;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            playerTransform = null;
        }
    }
}
