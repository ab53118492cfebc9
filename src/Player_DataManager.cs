/*
 * Keeps scoring statistics for the current scene, with one RoundStats per round and one LevelStats
 * per level. Start sizes both lists from Main_GameController, zero-fills their per-type counters,
 * adds a completion timer and caches the on-screen stat displays. During play, callers bump
 * counters on the round picked by currentRoundID. ProcessRoundStarted, PreProcessRoundCompleted,
 * ProcessRoundCompleted and StartNextRound bracket each round in that order, and the completed
 * round's totals are folded into the level entry picked by currentLevelID. bInTransition marks the
 * gap between rounds, while step counting runs off baselines taken at level and round start.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class Player_DataManager : MonoBehaviour
{
	/// <summary>
	/// Created in Start, so the timer methods throw if they are called before Start has run.
	/// </summary>
	private Player_DataLevelCompletionTimer playerTimer;
	private List<RoundStats> roundStats;
	private List<LevelStats> levelStats;

	public int levelsCompleted;
	/// <summary>
	/// Set to the scene build index and used directly as an index into levelStats, so numLevels
	/// must be greater than the build index.
	/// </summary>
	public int currentLevelID;
	/// <summary>
	/// Starts at 0 and is only advanced by StartNextRound, which never moves it past numRounds - 1.
	/// </summary>
	public int currentRoundID;
	/// <summary>
	/// When set, rounds start with streak and bestStreak at 5 and a bonus value of 11, and
	/// ResetStreakCounter does nothing.
	/// </summary>
	public bool debugStreak = false;

	private Main_GameController mainGameController;
	private ScoringSystem.Scoring_DisplayStatAsText[] displayStatAsTextComponents;
	private ScoringSystem.Scoring_DisplayStatAsSlider[] displayStatAsSliderComponents;
	private ScoringSystem.Scoring_StarScore[] displayStarsComponents;

	private int numRounds;
	private int numLevels;
	/// <summary>
	/// These two sizes fix the length of every per-type list. The ETargetType and EEventType values
	/// cast to int must stay below 5 and 3 respectively.
	/// </summary>
	private int numTargetTypes = 5;
	private int numEventTypes = 3;
	/// <summary>
	/// These are baselines subtracted from the running step count passed to
	/// IncrementCurrentRoundStepsTaken.
	/// </summary>
	private int initialRoundStepCount;
	private int initialLevelStepCount;

	/// <summary>
	/// True from Start until the first ProcessRoundStarted, and again after each
	/// ProcessRoundCompleted. While it is true, round step counts are frozen.
	/// </summary>
	private bool bInTransition = true;

	public Main_GameController GetMainGameController()
	{
		return mainGameController;
	}

	void Start()
	{
		mainGameController = FindObjectOfType<Main_GameController>();
		levelsCompleted = SceneManager.GetActiveScene().buildIndex;
		currentLevelID = SceneManager.GetActiveScene ().buildIndex;
		// Each manager gets its own timer component on its own GameObject.
		playerTimer = gameObject.AddComponent<Player_DataLevelCompletionTimer>();
		numRounds = mainGameController.GetNumRoundsInLevel();
		numLevels = mainGameController.GetNumLevels();
		numTargetTypes = 5;
		// The constructor argument only reserves capacity. The loop must Add the elements, because
		// indexing checks Count, not capacity.
		roundStats = new List<RoundStats> (numRounds);
		for (int i = 0; i < numRounds; i++) 
		{
			roundStats.Add (new RoundStats ());
		}
		levelStats = new List<LevelStats> (numLevels);
		for (int i = 0; i < numLevels; i++) 
		{
			levelStats.Add (new LevelStats ());
		}
		// The per-type lists are filled with zeros so that the ++ and += by index in the Increment
		// and Process methods have slots to write into.
		for (int i = 0; i < numRounds; i++) 
		{
			if (debugStreak) {
				roundStats [i].streak = 5;
				roundStats [i].bestStreak = 5;
				roundStats[i].accuracyBonusPointValue = 11;
			}
			roundStats [i].targetsPerType = new List<int> (numTargetTypes);
			for (int j = 0; j < numTargetTypes; j++) 
			{
				roundStats [i].targetsPerType.Add (0);
			}
			roundStats [i].targetsHitPerType = new List<int> (numTargetTypes);
			for (int j = 0; j < numTargetTypes; j++) 
			{
				roundStats [i].targetsHitPerType.Add (0);
			}
			roundStats [i].eventBonusesPerType = new List<int> (numEventTypes);
			for (int j = 0; j < numEventTypes; j++) 
			{
				roundStats [i].eventBonusesPerType.Add (0);
			}
		}
		for (int i = 0; i < numLevels; i++) 
		{
			levelStats [i].targetsPerType = new List<int> (numTargetTypes);
			for (int j = 0; j < numTargetTypes; j++) 
			{
				levelStats [i].targetsPerType.Add (0);
			}
			levelStats [i].targetsHitPerType = new List<int> (numTargetTypes);
			for (int j = 0; j < numTargetTypes; j++) 
			{
				levelStats [i].targetsHitPerType.Add (0);
			}
			levelStats [i].eventBonusesPerType = new List<int> (numEventTypes);
			for (int j = 0; j < numEventTypes; j++) 
			{
				levelStats [i].eventBonusesPerType.Add (0);
			}
		}
		currentLevelID = SceneManager.GetActiveScene().buildIndex;
		// FindObjectsOfType returns only objects active at this moment, so displays that are
		// enabled later are never refreshed by this manager.
		displayStatAsTextComponents = GameObject.FindObjectsOfType<ScoringSystem.Scoring_DisplayStatAsText>();
		displayStatAsSliderComponents = GameObject.FindObjectsOfType<ScoringSystem.Scoring_DisplayStatAsSlider>();
		displayStarsComponents = GameObject.FindObjectsOfType<ScoringSystem.Scoring_StarScore>();
		bInTransition = true;
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	/// <summary>
	/// Pushes a redraw to every cached display. The star displays receive the current round's
	/// runTimeStarRanking.
	/// </summary>
	public void UpdateDisplayStatComponents()
	{
		if (displayStatAsTextComponents != null) 
		{
			foreach (ScoringSystem.Scoring_DisplayStatAsText stat in displayStatAsTextComponents) 
			{
				stat.RefreshText ();
			}
		}
		if (displayStatAsSliderComponents != null) 
		{
			foreach (ScoringSystem.Scoring_DisplayStatAsSlider stat in displayStatAsSliderComponents) 
			{
				stat.RefreshSlider ();
			}
		}
		if (displayStarsComponents != null) 
		{
			foreach (ScoringSystem.Scoring_StarScore stat in displayStarsComponents) 
			{
				stat.ActivateStars (GetRoundStats().runTimeStarRanking);
			}
		}
	}

	public void UpdateLevelScore()
	{
	}

	/// <summary>
	/// Returns null before Start has built the list; after that it indexes by currentRoundID.
	/// </summary>
	public RoundStats GetRoundStats()
	{
		if(roundStats != null)
		{
			return roundStats [currentRoundID];
		}
		return null;
	}

	public LevelStats GetLevelStats()
	{
		if(levelStats != null)
		{
			return levelStats [currentLevelID];
		}
		return null;
	}
	private int GetCurrentLevel()
	{
		return currentLevelID;
	}

	private int GetCurrentRound()
	{
		return currentRoundID;
	}

	public int GetCurrentRoundTotalEasyTargets()
	{
		return 1;
	}

	public int GetCurrentLevelStepsTaken()
	{
		return levelStats[currentLevelID].stepsTaken;
	}

	public int GetCurrentRoundStepsTaken()
	{
		return roundStats[currentRoundID].stepsTaken;
	}

	/// <summary>
	/// Takes stepCount as the level baseline, so the stored level steps become stepCount minus
	/// itself, that is zero. For example, a call with 120 followed later by
	/// IncrementCurrentRoundStepsTaken(150) gives 30 level steps.
	/// </summary>
	public void InitializeStepCounter(int stepCount)
	{
		initialLevelStepCount = stepCount;
		if(levelStats != null && levelStats[currentLevelID] != null)
		{
			levelStats[currentLevelID].stepsTaken = stepCount - initialLevelStepCount;
		}
	}

	/// <summary>
	/// Despite its name, this assigns and does not add: stepCount is a running total. Example:
	/// level baseline 120, and the round starts with 30 level steps, so initialRoundStepCount is
	/// 30. A later call with 170 stores 50 level steps and 170 - 30 - 120 = 20 round steps.
	/// </summary>
	public void IncrementCurrentRoundStepsTaken(int stepCount)
	{
		// Between rounds, steps still count toward the level but not toward any round.
		if (!bInTransition && roundStats != null && roundStats [currentRoundID] != null) {
			roundStats [currentRoundID].stepsTaken = stepCount - initialRoundStepCount - initialLevelStepCount;
		}
		if(levelStats != null && levelStats[currentLevelID] != null)
		{
			levelStats[currentLevelID].stepsTaken = stepCount - initialLevelStepCount;
		}
	}

	public int GetCurrentRoundShotsTaken()
	{
		return roundStats[currentRoundID].shotsTaken;
	}

	public void IncrementCurrentRoundShotsTaken()
	{
		roundStats[currentRoundID].shotsTaken++;
	}

	public int GetCurrentRoundPositivePoints()
	{
		return roundStats[currentRoundID].positivePoints;
	}

	public int GetCurrentRoundNegativePoints()
	{
		return roundStats[currentRoundID].negativePoints;
	}

	/// <summary>
	/// The streak is kept in bestStreak when larger before it is zeroed. For example, a streak of 7
	/// with a best of 4 gives a best of 7 and a streak of 0.
	/// </summary>
	public void ResetStreakCounter()
	{
		if(debugStreak)
		{
			return;
		}
		if(roundStats[currentRoundID].streak > roundStats[currentRoundID].bestStreak)
		{
			roundStats[currentRoundID].bestStreak = roundStats[currentRoundID].streak;
		}
		roundStats[currentRoundID].streak = 0;
	}

	public int GetCurrentRoundPositiveTargetsHit()
	{
		return roundStats[currentRoundID].positiveTargetsHit;
	}

	public int GetCurrentRoundNegativeTargetsHit()
	{
		return roundStats[currentRoundID].negativeTargetsHit;
	}

	public int GetCurrentRoundTargetsMissed()
	{
		return roundStats[currentRoundID].targetsMissed;
	}

	public void ApplyTurretDamage(ScoringSystem.ETurretDamage turretDamage)
	{
		// Each call counts one turret hit on the current round, whatever damage kind is passed.
		roundStats [currentRoundID].hitsFromTurret++;
	}

	public void IncrementTargetsHit(ScoringSystem.ETargetType targetType)
	{
		// The enum value cast to int is the list index. The running total is bumped alongside the
		// per-type counter.
		roundStats [currentRoundID].targetsHitPerType [(int)targetType]++;
		roundStats[currentRoundID].targetsHitTotal++;
	}

	public void IncrementEventAchieved(ScoringSystem.EEventType eventType)
	{
		roundStats [currentRoundID].eventBonusesPerType [(int)eventType]++;
	}

	public void IncrementNegativeTargetsHit()
	{
		roundStats [currentRoundID].negativeTargetsHit++;
	}

	/// <summary>
	/// The round's step baseline is read from the level's current steps, so round steps are
	/// measured from this moment. The timer restarts from zero.
	/// </summary>
	public void ProcessRoundStarted()
	{
		bInTransition = false;
		if (displayStarsComponents != null) 
		{
			foreach (ScoringSystem.Scoring_StarScore stat in displayStarsComponents) 
			{
				stat.ResetValues ();
			}
		}
		ResetTimer ();
		roundStats [currentRoundID].stepsTaken = 0;
		initialRoundStepCount = levelStats [currentLevelID].stepsTaken;
	}

	/// <summary>
	/// This must run before ProcessRoundCompleted, which adds the round's runTime into the level.
	/// </summary>
	public void PreProcessRoundCompleted()
	{
		// Stop the timer and send the timer data to round data.
		StopTimer();
		float runTime = GetTimerValue();
		roundStats [currentRoundID].runTime = runTime;
	}

	public void ProcessRoundCompleted()
	{
		bInTransition = true;
		// Misses are the round's targets minus the hits that were not on negative targets.
		// Example: 10 targets and 8 hits, 2 of them negative, give 10 - 6 = 4 missed.
		roundStats[currentRoundID].targetsMissed = mainGameController.GetNumTargetsInRound(currentRoundID) - (roundStats[currentRoundID].targetsHitTotal - roundStats[currentRoundID].negativeTargetsHit);
		// The per-type counts are added to the level element by element.
		for (int i = 0; i < numTargetTypes; i++) 
		{
			levelStats [currentLevelID].targetsHitPerType [i] += roundStats [currentRoundID].targetsHitPerType [i];
		}
		for (int i = 0; i < numEventTypes; i++) 
		{
			levelStats [currentLevelID].eventBonusesPerType [i] += roundStats [currentRoundID].eventBonusesPerType [i];
		}
		levelStats [currentLevelID].shotsTaken += roundStats [currentRoundID].shotsTaken;
		levelStats [currentLevelID].targetsHitTotal += roundStats [currentRoundID].targetsHitTotal;
		levelStats [currentLevelID].targetsMissed += roundStats [currentRoundID].targetsMissed;
		levelStats [currentLevelID].positiveTargetsHit += roundStats [currentRoundID].positiveTargetsHit;
		levelStats [currentLevelID].negativeTargetsHit += roundStats [currentRoundID].negativeTargetsHit;
		levelStats [currentLevelID].positivePoints += roundStats [currentRoundID].positivePoints;
		levelStats [currentLevelID].negativePoints += roundStats [currentRoundID].negativePoints;
		levelStats [currentLevelID].hitsFromTurret += roundStats [currentRoundID].hitsFromTurret;
		levelStats [currentLevelID].bonusObjectiveComplete += roundStats [currentRoundID].bonusObjectiveComplete;
		levelStats [currentLevelID].bonusObjectivePoints += roundStats [currentRoundID].bonusObjectivePoints;
		levelStats [currentLevelID].eventBonusesAchieved += roundStats [currentRoundID].eventBonusesAchieved;
		levelStats [currentLevelID].eventBonusesPoints += roundStats [currentRoundID].eventBonusesPoints;
		levelStats [currentLevelID].levelHitStreakBonus += roundStats [currentRoundID].roundHitStreakBonus;
		levelStats [currentLevelID].levelAccuracyPercentageBonus += roundStats [currentRoundID].accuracyPercentageBonus;
		levelStats [currentLevelID].score += roundStats [currentRoundID].score;
		levelStats [currentLevelID].runTime += roundStats [currentRoundID].runTime;
		levelStats [currentLevelID].runTimeStarRankingPoints += roundStats [currentRoundID].runTimeStarRankingPoints;
		// Adds the score minus its positive components. Example: score 900, with 800 positive
		// points, 50 streak, 100 star and 20 accuracy, adds 900 - 970 = -70.
		levelStats [currentLevelID].penalties += (int)roundStats [currentRoundID].score - (roundStats [currentRoundID].positivePoints + roundStats [currentRoundID].roundHitStreakBonus + roundStats [currentRoundID].runTimeStarRankingPoints + roundStats [currentRoundID].accuracyPercentageBonus);
		// Experience is assigned rather than added, and only when the final round completes.
		if (currentRoundID == numRounds-1) {
			levelStats [currentLevelID].experiencePoints = mainGameController.GetLevelExperiencePoints ();
		}
	}

	public void StartNextRound()
	{
		// On the last round the index stays put. The streak line below then copies the previous
		// round's streak over the last round's own.
		if (currentRoundID < numRounds-1) {
			currentRoundID++;
		}
		// The streak carries over from the previous round. With a single round this is skipped,
		// because the index stays 0.
		if (currentRoundID >=1) {
			roundStats [currentRoundID].streak = roundStats [currentRoundID-1].streak;
		}
	}

	public void ResetLevelData()
	{
		// Only the level's run time is cleared; every other level counter keeps its value.
		levelStats[currentLevelID].runTime = 0.0f;
	}

	public float GetRoundTime()
	{
		return roundStats [currentRoundID].runTime;
	}

	public float GetFinalTime()
	{
		return levelStats [currentLevelID].runTime;
	}

	public int GetAccuracyStreakBonusPointValue()
	{
		return roundStats [currentRoundID].accuracyBonusPointValue;
	}

	public int GetHitStreak()
	{
		return roundStats [currentRoundID].streak;
	}

	public void StopTimer()
	{
		playerTimer.StopTimer ();
	}

	/// <summary>
	/// Sets the timer's fields directly: zero elapsed time and running.
	/// </summary>
	public void ResetTimer()
	{
		playerTimer.myTimer = 0.0f;
		playerTimer.runTimer = true;
	}

	public float GetTimerValue()
	{
		return playerTimer.myTimer;
	}

	public float GetAdjustedRunTime()
	{
		return -1.0f;
	}

	public float GetActualRunTime()
	{
		return -1.0f;
	}

	private void ResetValues ()
	{
	}

	public void AdjustTimer (float timerValue)
	{
		playerTimer.ApplyTimers (timerValue);
	}

	/// <summary>
	/// True before the first round starts and after each round completes, until the next
	/// ProcessRoundStarted.
	/// </summary>
	public bool IsInRoundTransition()
	{
		return bInTransition;
	}
}
