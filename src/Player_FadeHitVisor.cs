/*
 * Drives the renderer's "_OpacityScalar" shader value from startOpacity to endOpacity and back
 * again, taking fadeTime each way. One cycle plays after Start, and StartFade replays it only once
 * the previous cycle has finished.
 */
using UnityEngine;

public class Player_FadeHitVisor : MonoBehaviour {

	public float endOpacity = 1.0f;
	public float startOpacity = 0.0f;
	public float fadeTime = 0.15f;
	//references
	private Renderer rend;
	private float newScalarValue;
	private bool fadeIn;
	private bool hasStartedFadeIn = false;
	private bool hasStartedFadeOut = false;
	private float startTime;
	private bool fadeFinished;

	// Use this for initialization
	void Start ()
	{
		// Accessing material gives this renderer its own material instance, so the fade does not
		// touch other objects.
		rend = GetComponent<Renderer>();
		rend.material.SetFloat("_OpacityScalar", startOpacity);
		newScalarValue = startOpacity;
		fadeIn = true;
		fadeFinished = false;
	}

	void StartFade()
	{
		// Calls made while a cycle is running are ignored.
		if(fadeFinished)
		{
			rend.material.SetFloat("_OpacityScalar", startOpacity);
			newScalarValue = startOpacity;
			fadeIn = true;
			fadeFinished = false;
		}
	}

	// Update is called once per frame
	void Update ()
	{
		if(fadeIn && !fadeFinished)
		{
			if(!hasStartedFadeIn)
			{
				hasStartedFadeIn = true;
				startTime = Time.time;
			}
			// Lerp clamps its factor to 0..1, so after fadeTime the value equals endOpacity
			// exactly and the equality test below succeeds. For example, with fadeTime 0.15, 0 and
			// 1, the value is 0.5 at 0.075 s.
			newScalarValue = Mathf.Lerp(startOpacity, endOpacity, (Time.time - startTime)/fadeTime);
			rend.material.SetFloat("_OpacityScalar", newScalarValue);
			if(newScalarValue == endOpacity)
			{
				fadeIn = false;
				hasStartedFadeIn = false;
			}
		}
		else if(!fadeIn && !fadeFinished)
		{
			if(!hasStartedFadeOut)
			{
				hasStartedFadeOut = true;
				startTime = Time.time;
			}
			newScalarValue = Mathf.Lerp(endOpacity, startOpacity, (Time.time - startTime)/fadeTime);
			rend.material.SetFloat("_OpacityScalar", newScalarValue);
			// The fade-out ends with the value pinned to startOpacity and fadeIn re-armed for the
			// next StartFade.
			if(newScalarValue == startOpacity)
			{
				hasStartedFadeOut = false;
				newScalarValue = startOpacity;
				rend.material.SetFloat("_OpacityScalar", newScalarValue);
				fadeIn = true;
				fadeFinished = true;
			}
		}
	}
}
