/*
 * Plain data holder for one round's figures: shots, hits, points, bonuses, run time ranking, hit
 * streaks, experience and steps. The constructor reassigns the same defaults as the field
 * initializers, so a new instance's counters start at zero with accuracyBonusPointValue at 5.
 */
using System.Collections.Generic; 

public class RoundStats 
{ 
	//Round Data For UPLOADING
	public int shotsTaken = 0; 
	/// <summary>
	/// The three per-type lists are not created by an initializer or by the constructor, so they
	/// remain null until assigned.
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
	public float score = 0; 
	public float runTime = 0; 
	public int runTimeStarRanking = 0; 
	public int runTimeStarRankingPoints = 0; 
	public int streak = 0;
	public int bestStreak = 0; 
	public int accuracyBonusPointValue = 5;        // Accuracy Bonus point per 10% (default 5) <= read only 
	public int accuracyPercentageBonus = 0;
 
	public int roundHitStreakBonus = 0; 
	public int experiencePoints = 0; 
	public int stepsTaken = 0; 

	public RoundStats()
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
        score = 0;
        runTime = 0;
        runTimeStarRanking = 0;
        runTimeStarRankingPoints = 0;
        bestStreak = 0;
        streak = 0;
        accuracyBonusPointValue = 5;
        accuracyPercentageBonus = 0;
        roundHitStreakBonus = 0;
        experiencePoints = 0;
        stepsTaken = 0;
    }
} 
