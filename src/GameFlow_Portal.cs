/*
 * A trigger volume that marks the start or finish of a timed run when the player enters it. A
 * start portal broadcasts ResetValues to everything under worldParent, tells the main game
 * controller the round started and stops the shared music. A finish portal reports completion and
 * lowers the music volume. Each portal instance reacts only once, guarded by noRepeat.
 */
using UnityEngine;

public class GameFlow_Portal : MonoBehaviour
{
    public enum PortalType
    {
        Start,
        Finish
    }
    public PortalType portalType;
    public GameObject worldParent;
    public AudioSource startPortalSound;
    public AudioSource finishPortalSound;
    public bool playPortalSound = true;

    private Main_GameController mainGameController;
    private int noRepeat = 0;
    public static int levelsCompleted = 0;

    /* ===================================================================== */
    /* 
     * Name: Start
     * 
     * ===================================================================== */
    void Start()
    {
        // Looked up once here; the trigger handler expects a Main_GameController to exist in the
        // scene.
        mainGameController = FindObjectOfType<Main_GameController>();
    }

    /* ===================================================================== */
    /* 
     * Name: OnTriggerEnter
     * 
     * ===================================================================== */
    void OnTriggerEnter( Collider other )
    {
        if( other.tag == "Player" && noRepeat == 0 )
        {
            // Set before any other call, so later trigger entries are ignored; nothing in this
            // class sets it back to zero.
            noRepeat = 1;
            if( portalType.Equals( PortalType.Start ) )
            {
                // reset values.
                worldParent.BroadcastMessage("ResetValues");
                // start timer.
                mainGameController.NotifyRoundStarted(other.gameObject);
                if( playPortalSound )
                {
                    startPortalSound.Play();
                }
                // Uses the static player set by DataManager_RandomAudio, so that component must
                // already have assigned it.
                DataManager_RandomAudio.musicPlayer.Stop();
                // A volume set after Stop applies when the music next starts, which
                // DataManager_RandomAudio's Update does once the source is no longer playing.
                DataManager_RandomAudio.musicPlayer.volume = 0.28f;
            }
            else
            {
                // stop timer
                mainGameController.NotifyRoundCompleted(other.gameObject);
                if (playPortalSound)
                {
                    finishPortalSound.Play();
                }
                DataManager_RandomAudio.musicPlayer.volume = 0.1f;
            }
        }
    }
}
