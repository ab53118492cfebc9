/*
 * Backs the main menu with scene loading, quitting, and two settings kept in PlayerPrefs. The
 * settings are the coupling mode (1, 0.3 or 0, shown as Coupled, Soft Coupled, Decoupled) and the
 * gun hand ("right" or "left"). Start fills in missing keys with defaults and shows the stored
 * values. The increment, decrement and toggle methods each read PlayerPrefs, write the next value
 * and update the matching label in the same call.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Diagnostics;
using UnityEngine.UI;

public class CommercialMenuFunctions : MonoBehaviour {

	private float currentCouplingMode;
	public Text currentDisplayedCouplingMode;
	private string currentDominantHand;
	public Text currentDisplayedDominantHand;
	
	// Use this for initialization
	void Start () {
		if (PlayerPrefs.HasKey ("Coupling_Mode")) {
			currentCouplingMode = PlayerPrefs.GetFloat ("Coupling_Mode");
			// Matching is exact, so a stored value other than 1, 0.3f or 0 leaves the label as it
			// was set in the scene.
			if (currentCouplingMode == 1) {
				currentDisplayedCouplingMode.text = "Coupled";
			} else if (currentCouplingMode == 0.3f) {
				currentDisplayedCouplingMode.text = "Soft Coupled";
			} else if (currentCouplingMode == 0) {
				currentDisplayedCouplingMode.text = "Decoupled";
			}
		} else {
			// A first run defaults to Coupled and right hand, written so the cycling methods find
			// a key.
			PlayerPrefs.SetFloat ("Coupling_Mode", 1);
			currentDisplayedCouplingMode.text = "Coupled";
		}

		if (PlayerPrefs.HasKey ("GunHandDominance")) {
			currentDominantHand = PlayerPrefs.GetString ("GunHandDominance");
			if (currentDominantHand == "right") {
				currentDisplayedDominantHand.text = "Right";
			} else if (currentDominantHand == "left") {
				currentDisplayedDominantHand.text = "Left";
			}
		} else {
			PlayerPrefs.SetString ("GunHandDominance", "right");
			currentDisplayedDominantHand.text = "Right";
		}
		
	}


	/// <summary>
	/// Takes a build index, so the number must match the scene order in the build settings.
	/// </summary>
	public void LoadSelectedLevel (int levelIndex)
	{
		SceneManager.LoadScene(levelIndex);
	}

	public void QuitGame()
	{
		if (!Application.isEditor) {
			// Outside the editor the process is killed outright, after the preferences are written
			// to disk; the editor path uses Application.Quit instead.
			PlayerPrefs.Save ();
			System.Diagnostics.Process.GetCurrentProcess ().Kill ();
		} else {
			Application.Quit ();
		}
	} 


	/// <summary>
	/// Cycles forward 1 → 0 → 0.3 → 1, so Coupled steps to Decoupled.
	/// </summary>
	public void IncrementOmniMovementMode(){
		if (PlayerPrefs.HasKey ("Coupling_Mode")) {
			
			currentCouplingMode = PlayerPrefs.GetFloat ("Coupling_Mode");
			if (currentCouplingMode == 1) {
				PlayerPrefs.SetFloat ("Coupling_Mode", 0);
				currentDisplayedCouplingMode.text = "Decoupled";
			} else if (currentCouplingMode == 0.3f) {
				PlayerPrefs.SetFloat ("Coupling_Mode", 1);
				currentDisplayedCouplingMode.text = "Coupled";
			} else if (currentCouplingMode == 0) {
				PlayerPrefs.SetFloat ("Coupling_Mode", 0.3f);
				currentDisplayedCouplingMode.text = "Soft Coupled";
			}
		} else {
			// Writing 1 first and recursing means an unset key ends on Decoupled; the recursion
			// runs once because the key now exists.
			PlayerPrefs.SetFloat ("Coupling_Mode", 1);
			IncrementOmniMovementMode();
		}
	}


	/// <summary>
	/// Cycles backward 1 → 0.3 → 0 → 1, the reverse of the increment order.
	/// </summary>
	public void DecrementOmniMovementMode(){
		if (PlayerPrefs.HasKey ("Coupling_Mode")) {
			
			currentCouplingMode = PlayerPrefs.GetFloat ("Coupling_Mode");
			if (currentCouplingMode == 1) {
				PlayerPrefs.SetFloat ("Coupling_Mode", 0.3f);
				currentDisplayedCouplingMode.text = "Soft Coupled";
			} else if (currentCouplingMode == 0.3f) {
				PlayerPrefs.SetFloat ("Coupling_Mode", 0);
				currentDisplayedCouplingMode.text = "Decoupled";
			} else if (currentCouplingMode == 0) {
				PlayerPrefs.SetFloat ("Coupling_Mode", 1);
				currentDisplayedCouplingMode.text = "Coupled";
			}
		} else {
			// An unset key becomes 1 and then steps once, ending on Soft Coupled.
			PlayerPrefs.SetFloat ("Coupling_Mode", 1);
			DecrementOmniMovementMode ();
		}
	}


	/// <summary>
	/// Any stored value other than "right", including a missing key, switches to right.
	/// </summary>
	public void ToggleDominantHand (){
		currentDominantHand = PlayerPrefs.GetString ("GunHandDominance");
		if (currentDominantHand == "right") {
			PlayerPrefs.SetString ("GunHandDominance", "left");
			currentDisplayedDominantHand.text = "Left";
		} else {
			PlayerPrefs.SetString ("GunHandDominance", "right");
			currentDisplayedDominantHand.text = "Right";
		}
	}

}
