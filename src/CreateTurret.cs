/*
 * On the first Player entry into the trigger, plays the alarm and, after TurretDelay seconds,
 * switches on every inactive turret object. DoOnce makes later entries do nothing.
 */
using UnityEngine;

public class CreateTurret : MonoBehaviour {

	public GameObject[] turrets;
	public float TurretDelay;
	public AudioSource Alarm;

	private bool DoOnce;

	void Start () {
		// Replaces any Alarm set in the inspector with this object's own AudioSource; with none,
		// the alarm is skipped.
		Alarm = GetComponent<AudioSource> ();
		DoOnce = false;

	}
	
	void Update () {

	}

	void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Player" && !DoOnce) {
			Invoke ("SpawnTurret", TurretDelay);
			if(Alarm != null)
			{
				Alarm.Play ();
			}
			DoOnce = true;
		}
	}

	void SpawnTurret()
	{
		for(int i = 0; i<turrets.Length; i++)
		{
			if(!turrets[i].activeSelf)
			{
				turrets[i].SetActive(true);
			}
		}
	}
}
