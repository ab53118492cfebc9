using UnityEngine;
using ScoringSystem;

public class Target_IsShot : MonoBehaviour {

	public bool destroyOnHit = true;
	public bool targetAffectsScore = true;
	public bool targetIsNegative = false;
	public ETargetType targetType = ETargetType.ETT_NotATarget;

	//Tapping
	public Target_3DTextBillboard pointsValueBillboard;
	public Target_3DTextBillboard bonusPointsValueBillboard;
	private MeshRenderer meshRenderer;
	private BoxCollider boxCollider;
	private Camera cameraRef;
	public Transform[] impactEffect;
	public AudioSource[] impactAudio;
	private GameObject playerWhoShot;
	private float timeDelay = 0.7f;

	public Main_GameController mainGameController;
	private bool BeginDeleteObject;
	private bool PointsAnimationsStarted;
	private bool BonusPointsAnimationsStarted;
	private float accuracyStreakBonusPoints;
	private int hitStreak;

	private Player_DataManager playerDataManager;

	//Temp Time
	private float timeTicker;

	//=========================================
	//Utility Functions
	//=========================================
	#region Utility

	// Use this for initialization
	void Start () {

		//If we don't have a game controller ref, look for one
		if (mainGameController == null) {
			mainGameController = FindObjectOfType<Main_GameController> ();
		}

		meshRenderer = GetComponent<MeshRenderer> ();
		boxCollider = GetComponent<BoxCollider> ();

		//By default, hide points container
		pointsValueBillboard.gameObject.SetActive(false);
		bonusPointsValueBillboard.gameObject.SetActive(false);

		//Update points amount text on the target itself
		if (targetType != ETargetType.ETT_NotATarget) {

			if (targetType == ETargetType.ETT_Negative_Any) {
				// The list is indexed by the enum's integer value, so its order must follow
				// ETargetType; negative values print with their own minus sign.
				pointsValueBillboard.UpdateText (mainGameController.scoringManager.scoringMetrics.targetsHitScoringSystemList [((int)targetType)].Points.ToString ());
			} else {
				pointsValueBillboard.UpdateText ("+" + mainGameController.scoringManager.scoringMetrics.targetsHitScoringSystemList [((int)targetType)].Points);
			}
		
		}

	}

	/// <summary>
	/// Must be called before isShot, which uses playerWhoShot; the last perspective camera found
	/// wins, skipping orthographic ones.
	/// </summary>
	public void whoShot(GameObject player){

		//Store who shot this object
		playerWhoShot = player;

		//Grab the main camera from the player gameobject and store it in our varaible
		Camera[] cams = player.GetComponentsInChildren<Camera> ();
		foreach (Camera cam in cams) {
			if (cam.orthographic == false) {
				cameraRef = cam;
			}
		}

	}

	// Update is called once per frame
	void Update () {

		// Runs each frame after a hit: points text starts at once, bonus text after timeDelay
		// seconds.
		if (BeginDeleteObject) {

			//Move points values from parent
			if(pointsValueBillboard != null) {
				pointsValueBillboard.DetachFromParentTransform ();
			}
			if(bonusPointsValueBillboard != null) {
				bonusPointsValueBillboard.DetachFromParentTransform ();
			}

			//Incremement time ticker
			timeTicker += Time.deltaTime;

			//Point animation not started yet, start Points animation first
			if (!PointsAnimationsStarted) {

				pointsValueBillboard.PlayPointsAnimation (cameraRef);

				PointsAnimationsStarted = true;

			}

			//Play point animation
			else if (!BonusPointsAnimationsStarted && timeTicker >= timeDelay) {

				//Only play bonus points if positive bonus
				if (hitStreak != 0) {

					// Bonus text only plays when the streak is an exact multiple of five, e.g. 10
					// but not 7.
					if (hitStreak / 5.0f % 1 == 0) {
						bonusPointsValueBillboard.PlayPointsAnimation (cameraRef);
						BonusPointsAnimationsStarted = true;
					}

					//O.W. remove the bonus text
					else {

						if (bonusPointsValueBillboard != null) {
						
							bonusPointsValueBillboard.DestroyText ();

						}

					}

				}
			} 

			//If both animators are finished, delete this object
			else {

				// With no positive bonus the object is never deactivated here.
				if (accuracyStreakBonusPoints > 0 && bonusPointsValueBillboard.AnimationFinished () &&
				    destroyOnHit) {

					gameObject.SetActive (false);

				}

			}

		}

	}

	#endregion


	//=========================================
	//Target Hit Event
	//=========================================
	#region TargetHit

	//Received shot from gun control through collision
	public void isShot(Vector3 pos){

		//Now that we've been shot/hit, enable target point value animator
		pointsValueBillboard.gameObject.SetActive(true);
		bonusPointsValueBillboard.gameObject.SetActive(true);

		//Update target hit streak through game controller
		mainGameController.IncrementTargetsHit(playerWhoShot, targetType);

		//Get bonus streak if we get one
		accuracyStreakBonusPoints = mainGameController.GetAccuracyStreakBonusPointValue (playerWhoShot);

		//Get the hit streak
		hitStreak = mainGameController.GetHitStreak (playerWhoShot);
		// A value of -1 from the controller is treated as the capped bonus case, shown as MAX
		// BONUS when the round streak is five or more.
		if (accuracyStreakBonusPoints > 0) {

			if (bonusPointsValueBillboard != null) {
				bonusPointsValueBillboard.UpdateText ("+" + accuracyStreakBonusPoints);
			}
				
		} else if (accuracyStreakBonusPoints == -1f) {

			//If streak is 5+, max bonus
			playerDataManager = playerWhoShot.GetComponent <Player_DataManager> ();
			RoundStats roundStats = playerDataManager.GetRoundStats ();

			if (bonusPointsValueBillboard != null &&
				roundStats.streak >= 5) {
				bonusPointsValueBillboard.UpdateText ("MAX BONUS");
			} else if (bonusPointsValueBillboard != null) {
				bonusPointsValueBillboard.UpdateText (string.Empty);
			}

		}
			
		//play sounds and/or spawn objects
		foreach (AudioSource a in impactAudio) {

			if (a != null) {
				a.transform.position = pos;
				// Random pitch between 0.8 and 1.2 keeps repeated hits from sounding identical.
				a.pitch = Random.Range (0.8f, 1.2f);
				a.Play ();
			}
		}

		foreach (Transform t in impactEffect) {
			Instantiate (t, pos, Quaternion.identity);
		}

		//If this isn't a target, finish, O.W. play animation
		if (targetType == ETargetType.ETT_NotATarget) {

			//Disable target?
			if (destroyOnHit) {
				gameObject.SetActive (false);
			}

		} else {
	
			//Disable collider and mesh
			boxCollider.enabled = false;
			// Hiding the mesh rather than deactivating keeps Update running for the text
			// animations, and a disabled renderer is what group and infinite targets read as hit.
			meshRenderer.enabled = false;

			//Target animations set up, begin deletion
			BeginDeleteObject = true;


		}

	}

	#endregion

}
