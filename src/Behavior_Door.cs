using UnityEngine;

/// <summary>
/// Slides this object between its scene position and moveTarget over moveTime seconds, plays the
/// move sound and then an open or close sound when the slide ends.
/// </summary>
public class Behavior_Door : MonoBehaviour  {

	public Transform moveTarget;		// where we're MOVING TO
	private Vector3 openPosition;		// OUR OPEN POSITION
	private Vector3 closedPosition;	//OUR CLOSED POSITION
    public float moveDelay;
    private float startMovementTime;

	private bool isMoving;	// are we moving ATM?
	private bool isOpening;	// are we opening?

    public AudioSource DoorSound;
    public AudioSource DoorOpenSound;
    public AudioSource DoorCloseSound;

    public float moveTime = 3f;

    void Start()
    {
        closedPosition = transform.position;	// save start position
        openPosition = moveTarget.position;		// get target position
    }

    void Update () 
    {
		// BOUNCE!
		if(!isMoving)
        {
			return;
		}

        // Once moveTime has passed the slide is over, and the door is put at its end point.
        if (Time.time - startMovementTime > moveTime)
        {
            isMoving = false;
            transform.position = isOpening ? openPosition : closedPosition;

            if (DoorSound != null)
            {
                DoorSound.Stop();
            }
           
            if (!isOpening)
            {
                if (DoorCloseSound != null)
                {
                    DoorCloseSound.Play();
                }
            }
            else
            {
                if (DoorOpenSound != null)
                {
                    DoorOpenSound.Play();
                }       
            }
        }
        else if (isOpening)
        {
            // The Lerp fraction runs from 0 to 1 over moveTime, e.g. 1.5 s into a 3 s move puts
            // the door halfway.
            transform.position = Vector3.Lerp(closedPosition, openPosition, (Time.time - startMovementTime) / moveTime);     
        }
        else if (!isOpening)
        {
            transform.position = Vector3.Lerp(openPosition, closedPosition, (Time.time - startMovementTime) / moveTime);        
        }
	}

	public void ActivateDoor()
    {
        if (isMoving)
        {
            // Reversing mid-move mirrors the elapsed time, e.g. 1 s into a 3 s move restarts as if
            // 2 s had passed, so the door turns back from where it is without jumping; a door
            // already opening keeps its time.
            if (!isOpening)
                startMovementTime = Time.time - (moveTime - (Time.time - startMovementTime));
        }
        else
        {
            // Setting the start time moveDelay ahead keeps the Lerp fraction at zero when Delay
            // starts the move.
            startMovementTime = Time.time + moveDelay;
            Invoke("Delay", moveDelay);
        }
        isOpening = true;
	}

	public void DeactivateDoor()
    {
        if (isMoving)
        {
            if (isOpening)
                startMovementTime = Time.time - (moveTime - (Time.time - startMovementTime));
            
        }
        else
        {
            startMovementTime = Time.time + moveDelay;
            Invoke("Delay", moveDelay);
        }
        isOpening = false;
	}

    void Delay()
    {
        isMoving = true;
        if (DoorSound != null)
        {
            DoorSound.Play();
        }
        
    }

}
