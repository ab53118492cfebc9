/*
 * Each time a Player-tagged collider enters, switches off every listed shield and plays this
 * object's AudioSource; nothing limits it to the first entry.
 */
using UnityEngine;

public class GameFlow_Shield_Disable : MonoBehaviour {

	public GameObject[] Shields;
    private AudioSource DisableSound;

	void Start () {
        DisableSound = GetComponent<AudioSource>();
	}
	
	void OnTriggerEnter(Collider other){

		if(other.tag == "Player"){

			for(int i=0 ; i<Shields.Length ; i++){

				Shields[i].SetActive(false);
			}

            DisableSound.Play();
		}
	}
}
