/*
 * Plain data holder for one level's totals: shots and hits, positive and negative points, bonuses,
 * score, run time and its star ranking, experience and steps. It has no logic. The constructor
 * assigns zero or false to most counters, repeating the field initializers.
 */
using System.Collections.Generic; 

public class LevelStats 
{ 
	public int shotsTaken = 0; 
	/// <summary>
	/// The three per-type lists have no initializer and are not set in the constructor, so they
	/// stay null until a caller assigns them.
	/// </summary>
	public List<int> targetsPerType; 
	public List<int> targetsHitPerType; 
	public List<int> eventBonusesPerType; 
	public int targetsHitTotal = 0; 
	public int targetsMissed = 0; 
	public int positiveTargetsHit = 0; 
	public int negativeTargetsHit = 0; 
	public int positivePoints = 0; 
	public int negativePoints = 0; 
	public int hitsFromTurret = 0; 
	public int bonusObjectiveComplete = 0; 
	public int bonusObjectivePoints = 0; 
	public int eventBonusesAchieved = 0; 
	public int eventBonusesPoints = 0; 
	public int bossBonusComplete = 0; 
	public float bestScore = 0; 
	public float score = 0; 
	public float runTime = 0; 
	public int runTimeStarRanking = 0; 
	public int runTimeStarRankingPoints = 0; 
	public int experiencePoints = 0; 
	public int stepsTaken = 0; 
	public int levelHitStreakBonus = 0; 
	public int levelAccuracyPercentageBonus = 0; 
	public int penalties = 0; 
	public bool maxBonusAchieved = false; 

	public LevelStats()
	{      
		shotsTaken = 0;
		targetsHitTotal = 0;
		targetsMissed = 0;
		positiveTargetsHit = 0;
		negativeTargetsHit = 0;
		positivePoints = 0;
		negativePoints = 0;
		hitsFromTurret = 0;
		bonusObjectiveComplete = 0;
		bonusObjectivePoints = 0;
		eventBonusesAchieved = 0;
		eventBonusesPoints = 0;
		bestScore = 0;
		score = 0;
		runTime = 0;
		runTimeStarRanking = 0;
		runTimeStarRankingPoints = 0;
		experiencePoints = 0;
		stepsTaken = 0;
		levelHitStreakBonus = 0;
		penalties = 0;
		maxBonusAchieved = false;
	}
} 
