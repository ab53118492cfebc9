/*
 * Whenever any collider enters the trigger, whatever its tag, sets the "Deactivate" trigger on
 * every child Animator and flips each shield's active state. It plays the activate or deactivate
 * sound once for each shield it flips, so entering twice puts the shields back.
 */
using UnityEngine;

public class GameFlow_Archway_Shield : MonoBehaviour {

	public GameObject[] Shields;
	private Animator[] targetAnimator;

    public AudioSource ActivateSound;

    public AudioSource DeactivateSound;

	void Start () {
		// GetComponentsInChildren also includes an Animator on this object itself.
		targetAnimator = GetComponentsInChildren<Animator>();

	}
	
	void Update () {
	
	}

	void OnTriggerEnter(Collider other)
    {

		foreach(Animator anim in targetAnimator)
        {
			anim.SetTrigger("Deactivate");
		}

		for(int i=0 ; i<Shields.Length ; i++)
        {
			if(Shields[i].activeSelf == false )
            {
				Shields[i].SetActive(true);
                ActivateSound.Play();
			}

			else if(Shields[i].activeSelf == true )
            {
				Shields[i].SetActive(false);
                DeactivateSound.Play();
            }		
		}
	}
}
