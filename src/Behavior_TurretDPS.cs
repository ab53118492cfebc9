using UnityEngine;

/// <summary>
/// Damages the player at most once per damageTickRate while they stay inside this trigger.
/// </summary>
public class Behavior_TurretDPS : MonoBehaviour {

	public ScoringSystem.ETurretDamage turretType;				
	public float damageTickRate = 1f;							//Damage ticks every second
	 
	private Lorvirex.PlayerDamagedEffect playerDamagedEffect;    //Script ref to play red vignette when damaged
	private Main_GameController mainGameController;				//This is used to apply turret damage

	private float nextDamageTime;								//Next time DPS event will occur

	void OnTriggerStay(Collider other){
		if (!other.gameObject.tag.Equals ("Player"))
			return;			//Only player is affected by damage

		//Get ref to player damaged effect script
		if (playerDamagedEffect == null) {
			playerDamagedEffect = other.gameObject.GetComponent<Lorvirex.PlayerDamagedEffect>();	//For player collider outside 
			if (playerDamagedEffect == null){													//For player collider inside
				playerDamagedEffect = other.gameObject.GetComponentInChildren<Lorvirex.PlayerDamagedEffect>(); 
			}
		}
		//Get ref to main game controller to apply damage
		if (mainGameController == null) {
			mainGameController = other.gameObject.GetComponent<Player_DataManager> ().GetMainGameController ();
		}

		//Apply dps per tick - damage/sec
		if (Time.time > nextDamageTime) {
			nextDamageTime = Time.time + damageTickRate;

			//Turn on red vignette effect
			playerDamagedEffect.StartDamageEffect (3);

			//Apply damage
			mainGameController.ApplyTurretDamage (other.gameObject, turretType);
		}

	}
}
