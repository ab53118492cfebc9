/*
 * A Player entering this trigger starts a 15 second delay, after which scene 11 loads. Before the
 * load, the scene fades out through the Oculus fader, the SteamVR view, or both, whichever are
 * present. Start fades the SteamVR view to clear when OpenVR is loaded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Valve.VR;
using UnityEngine.VR;
using UnityEngine.SceneManagement;

public class CommercialBuildLevelLogic : MonoBehaviour {

	private OVR_ScreenFadeOut ovr_ScreenFadeOut;

	// Use this for initialization
	void Start () {
		if (VRSettings.loadedDeviceName == "OpenVR"){
			SteamVR_Fade.View(Color.clear, 2);
		}
		ovr_ScreenFadeOut = FindObjectOfType<OVR_ScreenFadeOut> ();
	}

	void OnTriggerEnter( Collider other ) {
		if (other.tag == "Player") {
			// Each Player entry schedules its own delayed call.
			Invoke ("LoadThanksForPlaying", 15f);
		}
	}

	void LoadThanksForPlaying(){
		ovr_ScreenFadeOut = FindObjectOfType<OVR_ScreenFadeOut> ();
		// With neither fader nor OpenVR there is nothing to fade, so the scene loads at once.
		if (ovr_ScreenFadeOut != null || VRSettings.loadedDeviceName == "OpenVR") {
			StartCoroutine (LoadLevelSequence (11)); //Thanks for Demoing trigger
		} else {
			SceneManager.LoadScene (11);
		}
	}

	/// <summary>
	/// Fades run one after the other, and play time is reset just before the load.
	/// </summary>
	IEnumerator LoadLevelSequence (int levelToLoad){
		if (ovr_ScreenFadeOut != null){
			ovr_ScreenFadeOut.StartFadeOut ();
			yield return new WaitForSeconds (ovr_ScreenFadeOut.fadeTime);
		}

		if (VRSettings.loadedDeviceName == "OpenVR"){
			SteamVR_Fade.View(Color.black, 2);
			yield return new WaitForSeconds(2f);
		}

		DataManager_CurrentLevelStats.finalCumulativeTime = 0; //zero out time played so far
		SceneManager.LoadScene (levelToLoad);
	}
}
