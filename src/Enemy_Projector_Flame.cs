/*
 * Runs a flamethrower in a repeating cycle once startDelay has passed. Update starts a burst
 * whenever none is running. The coroutine keeps the flame object and effects on for duration
 * seconds, turns them off, waits repeatRate seconds, then clears isRunning so the next Update
 * starts another burst. One full cycle therefore lasts duration plus repeatRate, e.g. 2 + 3 = 5
 * seconds. Each start and stop sound gets a random pitch within 5 percent.
 */
using UnityEngine;
using System.Collections;

public class Enemy_Projector_Flame : MonoBehaviour {

	public GameObject targetFlame;
	public float startDelay;
	public float duration;
	public float repeatRate;

    public AudioSource flamethrowerOnOffAudioSource;
    public AudioSource flamethrowerFlamingAudioSource;
    public AudioClip flamethrowerOnAudioClip;
    public AudioClip flamethrowerOffAudioClip;

    public ParticleSystem flameEffect;
    public ParticleSystem heatEffect;

    private bool isRunning;
	/// <summary>
	/// Stays true until FirstShot runs after startDelay, so no burst starts before then.
	/// </summary>
	private bool firstShot = true; 

    void Start()
    {
        Invoke("FirstShot", startDelay);
    }

	void Update () 
    {
        if(!isRunning && !firstShot)
        {
            // Set before the coroutine starts, so later frames do not launch an overlapping burst.
            isRunning = true;

            targetFlame.SetActive(true);

            flamethrowerOnOffAudioSource.clip = flamethrowerOnAudioClip;
            flameEffect.Play();
            heatEffect.Play();

            flamethrowerOnOffAudioSource.pitch = Random.Range(0.95f, 1.05f);
            flamethrowerOnOffAudioSource.Play();

            StartCoroutine("FlamethrowerIsShooting");
        }
	}

    void FirstShot()
    {
        firstShot = false;
    }

    IEnumerator FlamethrowerIsShooting()
    {
        flamethrowerFlamingAudioSource.pitch = Random.Range(0.95f, 1.05f);
        flamethrowerFlamingAudioSource.Play();

        yield return new WaitForSeconds(duration);

        flamethrowerOnOffAudioSource.clip = flamethrowerOffAudioClip;
        flamethrowerOnOffAudioSource.pitch = Random.Range(0.95f, 1.05f);
        flamethrowerOnOffAudioSource.Play();
        flamethrowerFlamingAudioSource.Stop();

        flameEffect.Stop();
        heatEffect.Stop();

        targetFlame.SetActive(false);
		// repeatRate is the off time between bursts, not the full period.
		yield return new WaitForSeconds(repeatRate);
        isRunning = false;
	}
}
