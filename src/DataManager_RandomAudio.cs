/*
 * Picks a random music clip from the inspector list at start and, each time playback ends, tries
 * another random clip that is not the last index played. The AudioSource is exposed as a static
 * field so the portal scripts can stop it or change its volume.
 */
using UnityEngine;

public class DataManager_RandomAudio : MonoBehaviour
{
    public AudioClip[] musicClips;
    public static AudioSource musicPlayer;
    private int randomNumber;
    private int previousRandomNumber;
    
    void Start()
    {
        // return if no music assigned
        if ( musicClips == null ) { return; }
        if ( musicClips.Length == 0 ){ return; }

        musicPlayer = null;

        if( musicClips.Length == 0 )
        {
            return;
        }
        
        musicPlayer = GetComponent<AudioSource>();
        randomNumber = Random.Range(0,musicClips.Length);
        if( musicClips[randomNumber] == null)
        {
            return;
        }

        musicPlayer.clip = musicClips[randomNumber];
        musicPlayer.Play();
        previousRandomNumber = randomNumber;
    }

    void Update()
    {
        if( musicClips.Length == 0 )
        {
            return;
        }

        if( musicPlayer == null ) { return; }

        if( musicPlayer.isPlaying )
        {
            return;
        }

        randomNumber = Random.Range(0, musicClips.Length);
        // When the roll repeats the last index, nothing plays this frame and Update rolls again on
        // the next one; with a single clip, index 0 always matches, so no further track starts.
        if( randomNumber != previousRandomNumber )
        {
            musicPlayer.clip = musicClips[randomNumber];
            musicPlayer.Play();
            previousRandomNumber = randomNumber;
        }
    }
}
