/*
 * Front end for a Scoring_ScoringManager, called by target, player and round code. Nearly every
 * method forwards to the manager together with the player object. Awake gives every Target_IsShot
 * below this object, including inactive ones, a reference back to this controller, and records the
 * scene's build index as CurrentLevelID. Between NotifyRoundCompleted and NotifyRoundStarted, the
 * bInTransition flag makes shot, hit and streak-reset calls return without scoring. Round and
 * level counts come from sceneData, indexed by CurrentLevelID and the round index.
 */
using UnityEngine; 
using KoboldFramework.Actors; 
using KoboldFramework; 
using UnityEngine.SceneManagement; 
using ScoringSystem; 

// This script is directly linked to the Scoring_ScoringManager.cs script.

public class Main_GameController : MonoBehaviour { 
	public Scoring_ScoringManager scoringManager; // Leveldata goes into this object

	/// <summary>
	/// Filled by Update with the first object tagged Player, so it is null until a frame has run.
	/// ResetLevelData and GetCurrentLevelStepCounter both use it.
	/// </summary>
	private GameObject playerRef; 
	public int CurrentLevelID = 0; 
	public Scoring_LevelData sceneData = null;

	private int currentLevelStepCount; 

	private bool bInTransition = false;

	private void Awake() 
	{ 
        // The true argument includes inactive children, so targets enabled later in the level also
        // report to this controller.
        Component[] targetComponents = this.GetComponentsInChildren(typeof(Target_IsShot), true); 
        foreach(var targetComponent in targetComponents) 
        { 
            targetComponent.gameObject.GetComponent<Target_IsShot>().mainGameController = this; 
        } 
        // The build index doubles as the index into sceneData.levelProperties in the round and
        // level queries below.
        CurrentLevelID = SceneManager.GetActiveScene().buildIndex; 
				
		Debug.Log(SceneManager.GetActiveScene().name);
	}

	public void ResetLevelData()
	{
		scoringManager.ResetLevelData(playerRef); 
	}

	public void InitializeStepCounter(GameObject player, int stepCount) 
	{
		scoringManager.InitializeStepCounter(player, stepCount);
	}

	public void IncrementRoundStepsTaken(GameObject player, int stepCount) 
	{
		scoringManager.IncrementRoundStepsTaken(player, stepCount); 
	} 
 
	public void IncrementCurrentRoundShotsTaken(GameObject player)
	{ 
		if (bInTransition == true)
		{
			return;
		}
 
		scoringManager.IncrementCurrentRoundShotsTaken(player); 
	}

	public int GetCurrentRoundShotsTaken(GameObject player) { 
		return scoringManager.GetCurrentRoundShotsTaken(player); 
	} 
 
	public int GetCurrentRoundTargetsMissed(GameObject player) { 
		return scoringManager.GetCurrentRoundTargetsMissed(player); 
	} 
 
	public int GetCurrentRoundPositiveTargetsHit(GameObject player) { 
		return scoringManager.GetCurrentRoundPositiveTargetsHit(player); 
	} 
 
	public int GetCurrentRoundNegativeTargetsHit(GameObject player) { 
		return scoringManager.GetCurrentRoundNegativeTargetsHit(player); 
	} 

	public void IncrementEventAchieved(GameObject player, EEventType eventType)
	{
		scoringManager.IncrementEventAchieved(player, eventType); 
	}
 
	/// <summary>
	/// Hits that keep the default ETT_NotATarget type are dropped, so callers must pass the
	/// target's real type for the hit to count.
	/// </summary>
	public void IncrementTargetsHit(GameObject player, ETargetType targetType = ETargetType.ETT_NotATarget) { 
		if (bInTransition == true)
		{
			return;
		}

		if(targetType == ETargetType.ETT_NotATarget) 
		{
			return;
		}

		scoringManager.IncrementTargetsHit(player, targetType); 
	}

	public void ApplyTurretDamage (GameObject player, ETurretDamage turretDamage = ETurretDamage.ETD_NULL)
	{
		scoringManager.ApplyTurretDamage(player, turretDamage);
	} 

	public void ResetStreakCounter(GameObject player)
	{
		if (bInTransition == true)
		{
			return;
		}

		scoringManager.ResetStreakCounter(player);
	} 
 
	public void IncrementPositiveTargetsHit(GameObject player, ETargetType targetType = ETargetType.ETT_NotATarget) 
	{
		if (bInTransition == true)
		{
			return;
		}

		scoringManager.IncrementPositiveTargetsHit(player, targetType);
	} 
 
	public void IncrementNegativeTargetsHit(GameObject player) 
	{
		if (bInTransition == true)
		{
			return;
		}

		scoringManager.IncrementNegativeTargetsHit(player);
	} 
 
	public float GetAdjustedRunTime(GameObject player) 
	{
		return scoringManager.GetAdjustedRunTime(player); 
	} 

	public int GetAccuracyStreakBonusPointValue(GameObject player)
	{
		return scoringManager.GetAccuracyStreakBonusPointValue(player);
	} 

	public int GetHitStreak(GameObject player)
	{
		return scoringManager.GetHitStreak(player);
	}
 
	public float GetActualRunTime(GameObject player)
	{ 
		return scoringManager.GetActualRunTime(player); 
	} 
	
	public float GetFinalTime(GameObject player)
	{ 
		return scoringManager.GetFinalTime(player); 
	} 
	
	/// <summary>
	/// The flag is set before processing, so hits that land while the round is being closed are
	/// ignored.
	/// </summary>
	public void NotifyRoundCompleted(GameObject player)
	{
		bInTransition = true;

		scoringManager.ProcessRoundCompleted(player); 
	}

	public void NotifyRoundStarted(GameObject player)
	{
		bInTransition = false;

		scoringManager.ProcessRoundStarted(player);
	}

	/// <summary>
	/// Sums easy, medium and hard targets; a round with 4, 3 and 2 gives 9. sceneData must be set
	/// and both indices must be in range, since nothing is checked here.
	/// </summary>
	public int GetNumTargetsInRound(int roundIndex)
	{
		return sceneData.levelProperties[CurrentLevelID].RoundProperties[roundIndex].NumEasyTargets +
		 sceneData.levelProperties[CurrentLevelID].RoundProperties[roundIndex].NumMediumTargets + 
		 sceneData.levelProperties[CurrentLevelID].RoundProperties[roundIndex].NumHardTargets;
	} 
	
	public int GetLevelExperiencePoints()
	{
		return sceneData.levelProperties[CurrentLevelID].LevelExperiencePoints;
	} 

	// Might be null in a test scene
	public int GetNumRoundsInLevel()
	{
		// Each condition covers one way the level data can be absent; if any fails, the level is
		// treated as having a single round.
		if(sceneData != null && sceneData.levelProperties != null && CurrentLevelID < sceneData.levelProperties.Count && sceneData.levelProperties[CurrentLevelID] != null)
		{
		return sceneData.levelProperties[CurrentLevelID].RoundProperties.Count;
		}
		
		return 1;
	}
 
	public int GetNumLevels() 
	{ 
		return sceneData.levelProperties.Count; 
	} 

	void Update() 
	{ 		
 
		if(playerRef == null) 
		{ 
			playerRef = GameObject.FindGameObjectWithTag("Player"); 
		} 
	} 

	public bool IsInTransition()
	{
		return bInTransition;
	}

	public int GetCurrentLevelStepCounter()
	{
		// Reads the live count from the player's OmniMovementComponent and stores it in
		// currentLevelStepCount before returning it.
		currentLevelStepCount = playerRef.GetComponent<OmniMovementComponent>().currentStepCount; 
		return currentLevelStepCount;
	}
}
