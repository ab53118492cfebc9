using System.Collections;
using UnityEngine;

/// <summary>
/// A turret wakes on activation, aims by following the player or sweeping, and fires bullets or
/// flame. It explodes once every tracked target's renderer is disabled.
/// </summary>
public class Behavior_Turret : MonoBehaviour {
	//NOTE: CHECK EXTERNAL TRIGGERS CHECKBOX IF USING BOX COLLIDER TRIGGER - target locators should NOT have a turret script!
	
	public enum TargettingMode { follow, sprinkler }
	public enum FiringMode { continuous, burst }
	public enum TurretType { gun, flame }

	//HEADER - TURRET TYPE
	[Header("Turret Type")]
	public TargettingMode targettingMode;			//Follow player or rotate sprinkler-style
	public FiringMode firingMode;					//Continuous or burst fire
	public TurretType turretType;					//Turret gun or flamethrower


	//HEADER - POTSHOT 
	[Header("Potshot Mode")]
	[Tooltip("Will toggle the turret up/down after turret is activated the first time until death")]
	public bool potshotEnabled;						//Will turret toggle up/down
	public float potshotUpTime = 3f;
	public float potshotDownTime = 3f;
	private float nextActivationTime;	


	//HEADER - TURRET VARIABLES
	[Tooltip("Enable if you do not want to use the colliders attached to this object")]
	public bool usingExternalTriggers;				//Check if defining trigger via parent in the inspector
	[Header("Turret Variables")]
	[Tooltip("How fast the turret fires in all firing modes (shots/second)")]
	public float fireRate  = 0.8f;					//Rate of firing (also used for length of flame)
	[Tooltip("Rotational speed in degrees/second")]
	public float followPlayerSpeed = 10f;			//Speed for following player


	//HEADER -BURST VARIABLES
	[Header("Burst-fire Variables")]
	[Tooltip("How many shots in each burst")]
	public int burstNumBullets = 3;
	[Tooltip("The time between bursts")]
	public float burstCooldownTime = 3.5f;
	private int burstBulletsFired;					//Number of bullets fired in current burst (starts at 0)
	

	//HEADER -SPRINKLER VARIABLES
	[Tooltip("Rotation speed in degrees/second. A value of 0 will fire straight forward")]
	[Header("Sprinkler Variables")]
	public float sprinklerRotationSpeed = 15f;		//Rotation speed (in degrees/sec) when using sprinkler mode
	[Tooltip("Firing arc in degrees. A value of 0 will fire straight forward")]
	public float sprinklerFiringArcAngle = 180f;	//Firing angle on either side (total arc will be 2x the number inputted)
	public bool sprinklerRotateClockwise = true;	//True for clockwise, false for counter-clockwise
	private float sprinklerRotationMaxLeft;			//Left termination angle for sprinkler (in undnormalized angles)
	private float sprinklerRotationMaxRight;		//Right termination angle for sprinkler (in undnormalized angles)
	private bool continuousRotation;				//Flag to keep sprinkler rotating in one direction (for firing arc angles over 360 degrees)


	//HEADER - REFERENCED OBJECTS
	[Header("Referenced Objects")]
	[Tooltip("Add additional Targets as children of this referenced parent")]
	public Transform targetsParent;                 //Reference the parent of targets (main + optional add-ons) - all children are targets as long as they have the IsShot script
	public Transform barrelEnd;                     //Reference the end of the barrel of the turret gun, where projectiles and flame emit from

	public Transform turretGun;						//Reference gun part of turret, used for rotation calculations

	public GameObject turretBaseAnimationObject;
	public GameObject turretGunAnimationObject;		//Open/close, power up/down base animations
	private Animator turretBaseAnimator;			//Animator for base of turret: open, close, power up, power down
	private Animator turretGunAnimator;				//Animator for top of turret that moves and shoots: rotate(?), fire flames/bullets, idle, power up

	public AudioClip activateSound;
	public AudioClip deactivateSound;
	public AudioSource audioSrc;

	public GameObject bulletPrefab;                 //Projectile prefab
	public GameObject flameObject;					//Flamethrower object
	public GameObject muzzleFlash;                  //Muzzle flash when turret fires
	public GameObject turretExplosion;              //Explosion when turret is destroyed

	public AudioSource turretShootingSound;         //Sound of turret firing
	public GameObject collision;					//Collision - to prevent player from walking through

	private Behavior_OscillateMovement oscillate;


	private float fireDelay = 1f;					//Delay between firing turret sound and actually first firing bullets
	private float turretVerticalOffset = 0.5f;		//Turret aims a little higher than the player, hits player in waist instead of feet

	private GameObject target;						//The target to track (updated with aQuire player)
	private System.Collections.Generic.List<GameObject> targets = new System.Collections.Generic.List<GameObject>(0);

	private float nextFireTime;
	private bool  hasBeenActivatedOnce = false;
	private bool  hasTargets = true;
	private bool  isActive=false;
	private bool isAlive=true;

	void Start () {
		// The gun's starting roll. FollowPlayer and DeactivateTurret restore it so that only the
		// pitch changes.
		gunStartRotation = turretGun.transform.eulerAngles.z;

		if (targetsParent.gameObject.activeSelf) {
			// Only children that have Target_IsShot and are not negative targets count toward this
			// turret's death.
			foreach (Transform child in targetsParent) {
				//add to target list
				if (child.GetComponent<Target_IsShot> () && !child.GetComponent<Target_IsShot> ().targetType.Equals (ScoringSystem.ETargetType.ETT_Negative_Any))
					targets.Add (child.gameObject);
			}
		}
		// Without targets the turret never destroys itself through the target check in Update.
		if(targets.Count==0){
			hasTargets = false;
		}

		//componenet ref
		oscillate = GetComponent<Behavior_OscillateMovement>();

		//initialize animators
		turretBaseAnimator = turretBaseAnimationObject.GetComponent<Animator>();
		turretGunAnimator  = turretGunAnimationObject.GetComponent<Animator>();


		//flame turret animator different from gun turret
		if (turretType.Equals (TurretType.flame))
			turretGunAnimator.SetBool ("isFlameTurret",true);

		//initialize rotation precursors if this is a sprinkler
		if (targettingMode == TargettingMode.sprinkler) { 
			// An arc of 360 or more never reverses. Otherwise the bounds are half the arc on each
			// side, so the total sweep equals the value entered. With yaw 90 and arc 180, the
			// bounds are 0 and 180.
			if (sprinklerFiringArcAngle == 360f||sprinklerFiringArcAngle>360f) {
				continuousRotation = true;
			} else {
				sprinklerRotationMaxLeft = transform.localRotation.eulerAngles.y - (sprinklerFiringArcAngle / 2);
				sprinklerRotationMaxRight = transform.localRotation.eulerAngles.y + (sprinklerFiringArcAngle / 2);
				// Kept separately from eulerAngles, which wraps at 360, so that the bound checks
				// still work across 0.
				unNormalizedTurretRotation = transform.localRotation.eulerAngles.y;
			}

		} else if (targettingMode == TargettingMode.follow) {
			target = GameObject.FindGameObjectWithTag ("Player");
		}

		//Disable colliders if using external trigger zone
		if (usingExternalTriggers) {
			// Both a BoxCollider and a SphereCollider must exist on this object when external
			// triggers are used.
			gameObject.GetComponent<BoxCollider>().enabled = false;
			gameObject.GetComponent<SphereCollider>().enabled = false;
		}

		//disable turret looping for burst mode
		if (firingMode.Equals (FiringMode.burst)) {
			// Burst mode plays the shooting sound once per shot, so looping would keep it going
			// through the cooldown.
			GetComponent<AudioSource>().loop = false;
		}
	}

	private float unNormalizedTurretRotation;

	void Update () {
		// Nothing else runs until an object tagged Player exists.
		if (target == null) {
			target = GameObject.FindGameObjectWithTag ("Player");
			return;
		}
		if (!isAlive)
			return; 
		
		//Check if we ever had targets and were destroyed
		if (hasTargets) {
			// A target whose MeshRenderer is disabled counts as down. The turret is destroyed when
			// the last remaining one goes down.
			int numTargets = targets.Count;
			for (int i = 0; i < targets.Count; ++i) {
				if (!targets [i].GetComponent<MeshRenderer> ().enabled) {
					numTargets--;
					if (numTargets == 0) {
						DeactivateTurret (true);
						return;
					}
				}
			}
		}
		
		//Potshot mode: toggle turret up/down until main target is destroyed
		if (!isActive) {
			// An inactive turret stays down unless potshot is on and it has been activated before.
			// Then it comes back after potshotDownTime.
			if (!potshotEnabled)
				return;
			if (!hasBeenActivatedOnce)
				return;
			if (Time.time > nextActivationTime){
				ActivateTurret ();
				nextActivationTime = Time.time + potshotUpTime;
			}
			else
				return;
		}

		//Move turret if firing mode is sprinkler
		if (targettingMode == TargettingMode.sprinkler) { 
			RotateSprinkler ();
		}else if (targettingMode == TargettingMode.follow) {
			FollowPlayer ();
		} else {
			Debug.Log ("Turret Error: chosen targetting mode has not been implemented yet");
		}	

		//Fire bullets if we are past the fire rate
		if (Time.time > nextFireTime) { 
			FireGun ();
			turretGunAnimator.SetBool ("isFiring", true);
		}


		//Potshot mode - turn this turret on/off if still active (if not, will continue firing until dead because deactivate
		// would have been called since we reached the top of the function)
		if (isActive && potshotEnabled && Time.time > nextActivationTime) {
			DeactivateTurret (false);
			nextActivationTime = Time.time + potshotDownTime;
		}
	}


	void FollowPlayer() {
		//AIM BODY
		//Follow player by predicting next rotation to point towards player
		Vector3 targetPos = target.transform.position;
		targetPos.y = transform.position.y;                                                                                                             //Keep the body level
		Vector3 targetDir = targetPos - transform.position;                                                                                             //Calculate direction to player
		// RotateTowards takes radians, so the degree speed is converted. At 10 deg/s and 60 fps,
		// that is about 0.0029 rad per frame.
		Vector3 newDir = Vector3.RotateTowards(transform.forward, targetDir, (Mathf.PI / 180) * followPlayerSpeed * Time.deltaTime, 1.0F);        //Calculate rotation prediction
		transform.rotation = Quaternion.LookRotation(newDir);                                                                                           //Turn rotation prediction into useful units - set it

		
		//AIM GUN
		Vector3 playerPos = target.transform.position + new Vector3(0, turretVerticalOffset ,0);                                                                          //Turret aims at chest instead of feet

		//Calculate rotation towards player
		Quaternion gunTargetRotation = Quaternion.LookRotation(playerPos - turretGun.position, turretGun.up);

		//Dampen time using speed and rotate turret gun
		turretGun.transform.localRotation = Quaternion.Lerp(turretGun.transform.localRotation, gunTargetRotation, Time.deltaTime * followPlayerSpeed);

		//Only keep the gun's pitch
		Vector3 gunAngles = turretGun.transform.eulerAngles;
		// The body's yaw already faces the player, so the gun keeps only pitch plus its starting
		// roll.
		gunAngles.y = 0f;
		gunAngles.z = gunStartRotation;
		turretGun.transform.localRotation = Quaternion.Euler(gunAngles);
	}

	//Calculates the view ray of the turret
	Vector3 ProjectVectorOnPlane(Vector3 planeNormal, Vector3 vector) 
	{
		return vector - (Vector3.Dot (vector, planeNormal) * planeNormal);	
	}
	
	private float gunStartRotation;
	void RotateSprinkler() {

		//Change directions if at max point
		if (!continuousRotation) {
			if (sprinklerRotateClockwise) {
				// Direction flips only after a bound is passed, so the sweep can overshoot by up
				// to one frame's step.
				if (unNormalizedTurretRotation > sprinklerRotationMaxRight)
					sprinklerRotateClockwise = !sprinklerRotateClockwise;
			} else if (unNormalizedTurretRotation < sprinklerRotationMaxLeft) {
				sprinklerRotateClockwise = !sprinklerRotateClockwise;
			}
		}

		//Rotate clockwise
		if (sprinklerRotateClockwise) {
			transform.Rotate (0, Time.deltaTime * sprinklerRotationSpeed, 0); //rotate right
			unNormalizedTurretRotation += Time.deltaTime * sprinklerRotationSpeed; //up the angle in case max point is reached
		}else {//Rotate left
			transform.Rotate (0, Time.deltaTime * sprinklerRotationSpeed * -1, 0);//rotate left
			unNormalizedTurretRotation -= Time.deltaTime * sprinklerRotationSpeed; //down the angle in case max point is reached
		}
	}

	//Actions when firing bullets or turning on flame turret
	void FireGun() {
		if (!isActive)
			return;

		//Fire based on which turret tye
		if (turretType.Equals (TurretType.gun)) {
			StartCoroutine("MuzzleFlash");	//Call muzzle flash coroutine

			Instantiate (bulletPrefab, barrelEnd.position, turretGun.rotation);   //Spawn a bullet

			//Short cooldown for continuous - long cooldown for burst after burst limit reached
			if (firingMode.Equals (FiringMode.burst)) {
				// With 3 bullets, a fireRate of 0.8 and a cooldown of 3.5, shots fire at 0, 0.8
				// and 1.6s, and the next burst starts at 5.1s.
				burstBulletsFired++;

				//Reset burst count and cooldown
				if (burstBulletsFired == burstNumBullets) {
					nextFireTime = Time.time + burstCooldownTime;
					burstBulletsFired = 0;
				} else	//Wait fire rate
					nextFireTime = Time.time + fireRate;
			} else { //wait fire rate
				nextFireTime = Time.time + fireRate;
			}

			//Play sound effect - with random pitch
			turretShootingSound.pitch = Random.Range (0.95f, 1.05f);
			turretShootingSound.Play ();

		} else if (turretType.Equals (TurretType.flame)) {

			if (firingMode.Equals (FiringMode.continuous)) {
				// A continuous flame is switched on once and stays on until DeactivateTurret runs
				// TurnFlameOff.
				if (!flameObject.activeSelf) { //if off, turn on
					flameObject.SetActive (true);
					turretShootingSound.Play ();
				}
			} else if (firingMode.Equals (FiringMode.burst)) {
				flameObject.SetActive (true);
				turretShootingSound.Play ();

				//next firing time is the length of the burst + the cooldown after the burst
				nextFireTime = Time.time + burstCooldownTime + fireRate + 1;

				// StartCoroutine needs an active GameObject.
				if (flameObject.activeSelf && this.gameObject.activeSelf)
					StartCoroutine ("TurnFlameOff");
			}

		}

		//turn off firing animation timer (interval before bullets fire/flame turns on, so stop animation gracefully)
		StartCoroutine("ToggleFiringAnimationOff");

		return;
	}

	/// <summary>
	/// Clears isFiring shortly after it is set, so the firing animation plays once per shot.
	/// </summary>
	IEnumerator ToggleFiringAnimationOff(){
		yield return new WaitForSeconds (0.1f);
		turretGunAnimator.SetBool ("isFiring", false);
	}

	IEnumerator MuzzleFlash ()
	{
		muzzleFlash.SetActive (true);	//Turn on muzzle flash

		yield return new WaitForSeconds (0.12f); //Wait a fraction of second

		muzzleFlash.SetActive (false);	//Turn off muzzle flash
		
		//Reset for next gun fire
		StopCoroutine("MuzzleFlash");
	}

	/// <summary>
	/// The collider goes off first so damage stops while the particles fade. Collider and emission
	/// are re-enabled only after the object is inactive, ready for the next burst.
	/// </summary>
	IEnumerator TurnFlameOff(){
		//start timer at length of flame
		yield return new WaitForSeconds (fireRate);

		//Flame collider off while flame still spits
		flameObject.GetComponent<BoxCollider> ().enabled = false;
		ParticleSystem.EmissionModule _emission = flameObject.GetComponent<ParticleSystem>().emission;
		_emission.enabled = false;
		yield return new WaitForSeconds (1);

		//flame collider + object off
		flameObject.SetActive (false);

		//Ready for next flame burst
		flameObject.GetComponent<BoxCollider> ().enabled = true;
		_emission.enabled = true;
		turretShootingSound.Stop ();
	}

	void OnTriggerEnter(Collider other) { //player enters trigger - start shooting
		if (other.tag == "Player") {
			ActivateTurret ();
		}
	}

	void OnTriggerExit(Collider other) { //player exits trigger
		if (other.tag == "Player") {
			DeactivateTurret (false);
		}
	}

	/// <summary>
	/// Starts the power-up. A turret that is dead or already active ignores this.
	/// </summary>
	public void ActivateTurret()
	{
		//Dont activate turret if it has already been killed or if already active
		if (!isAlive || isActive)
			return;
		
		//Start animations
		turretBaseAnimator.SetBool ("isActive",true);
		turretGunAnimator.SetBool ("isActive",true);

		//Start movement and firing after delay initially for power up, or now for potshot reactivation
		if (!hasBeenActivatedOnce) {
			// The first activation waits 1.2s for power-up before isActive is set. FireGun does
			// nothing until then.
			StartCoroutine ("DelayedStart");
			// Potshot mode waits out the power-up, then keeps the turret up for potshotUpTime.
			nextActivationTime = Time.time + 1.2f + potshotUpTime;
		} else {
			isActive = true;
		}
		nextFireTime = Time.time + fireDelay;
		
		//Activate gun movement if available
		if (oscillate != null) {	// if we are used by the oscllating mover script
			oscillate.Activate ();
		}
		
		//Activate sound effects
		if (!hasBeenActivatedOnce) {
			// The activate sound plays only on the first activation, not on potshot returns.
			audioSrc.clip = activateSound;
			audioSrc.Play ();
		}

		hasBeenActivatedOnce = true;
	}

	IEnumerator DelayedStart() {
		yield return new WaitForSeconds (1.2f);
		isActive = true;
	}

	/// <summary>
	/// Powers the turret down. With isDestroyed true, it also spawns the explosion and marks the
	/// turret dead, which blocks any later ActivateTurret.
	/// </summary>
	public void DeactivateTurret(bool isDestroyed)
	{
		//if turret is inactive, all we have to do is spawn an explosion if we want to destroy it
		if (!isActive) {
			// An inactive turret has no flame to stop. One still powering up stops its power-up
			// and its animations; then it only explodes.
			StopCoroutine ("DelayedStart");
			turretBaseAnimator.SetBool ("isActive",false);
			turretGunAnimator.SetBool ("isActive",false);
			if (isDestroyed) {			//Spawn explosion + set to destroy
				Instantiate (turretExplosion, turretGun.position, this.transform.rotation);

				isAlive = false;
			}
			return;
		}

		//Start turning animations off
		isActive = false;
		turretGun.transform.localRotation = Quaternion.Euler (0f, 0f, gunStartRotation);

		turretGunAnimator.SetBool ("isFiring", false);
		turretBaseAnimator.SetBool ("isActive",false);
		turretGunAnimator.SetBool ("isActive",false);

		// The flame is stopped through the coroutine so the collider and emission get reset for
		// the next activation.
		if (flameObject.activeSelf && this.gameObject.activeSelf)
			StartCoroutine ("TurnFlameOff");

		if (isDestroyed) {			//Spawn explosion + set to destroy
			Instantiate (turretExplosion, turretGun.position, this.transform.rotation);

			isAlive = false;
		}
		//Deactivate gun movement if available
		if (oscillate != null) {	// if we are used by the oscllating mover script
			oscillate.Deactivate ();
		}

		//Deacivate sound effects
		if (deactivateSound != null) {
			audioSrc.clip = deactivateSound;
			audioSrc.Play ();
		}

		return;
	}

	//Behavior_Wavespawn uses this
	public bool GetAlive(){
		return isAlive;
	}

}
