/*
    This file is responsible for calling function to the Player_DataManager file.
*/
namespace ScoringSystem
{
    using UnityEngine;
    using Newtonsoft.Json.Linq;
    using Newtonsoft.Json;
    using Omni;

    // I named this to satisfy the unique name requirement for script files.
    [System.Serializable]
    public class Scoring_ScoringManager : MonoBehaviour
    {
        public int MAX_ACCURACY_BONUS = 125;

        /// <summary>
        /// Point tables loaded from JSON. Each calculation below indexes these lists by casting an
        /// enum to int, so list order must match enum order.
        /// </summary>
        public Scoring_ScoringManagerMetrics scoringMetrics;
        /// <summary>
        /// Overwritten in Start with whichever Scoring_LevelData FindObjectOfType returns, so an
        /// Inspector assignment does not survive play start.
        /// </summary>
        public Scoring_LevelData levelData;
        /// <summary>
        /// Supplies the transition flag used to hold back display refreshes and the level ID used
        /// for end-of-round tier lookups.
        /// </summary>
        public Main_GameController mainGameController;

        /// <summary>
        /// Re-reads the scoring JSON, replacing every point table the calculations use.
        /// </summary>
        public void Reload()
        {
            scoringMetrics.Reload();
        }

        void Start()
        {
            levelData = FindObjectOfType<Scoring_LevelData>();
        }

        public void RelayOnValidate()
        {
            scoringMetrics.SerializeToJSON();
        }

        /// <summary>
        /// Each public method takes the player object and fetches its Player_DataManager on every
        /// call, so a player without that component makes the call fail.
        /// </summary>
        public void ResetLevelData(GameObject player)
        {
            Player_DataManager playerDataManager = player.GetComponent<Player_DataManager>();

            playerDataManager.ResetLevelData();
        }

        /// <summary>
        /// Sets the starting step count and refreshes every display at once, unlike per-step
        /// increments, which may defer the refresh.
        /// </summary>
        public void InitializeStepCounter(GameObject player, int stepCount)
        {
            Player_DataManager playerDataManager = player.GetComponent<Player_DataManager>();

            playerDataManager.InitializeStepCounter(stepCount);
            playerDataManager.UpdateDisplayStatComponents();
        }

        /// <summary>
        /// The step count is always recorded; only the display refresh is skipped while the game
        /// controller is in a transition, which keeps the end-of-round numbers on screen.
        /// </summary>
        public void IncrementRoundStepsTaken(GameObject player, int stepCount)
        {
            Player_DataManager playerDataManager = player.GetComponent<Player_DataManager>();

            playerDataManager.IncrementCurrentRoundStepsTaken(stepCount);

            if (mainGameController.IsInTransition())
            {
                return;
            }

            playerDataManager.UpdateDisplayStatComponents();
        }

        // Increments shot counter.
        public void IncrementCurrentRoundShotsTaken(GameObject player)
        {
            Player_DataManager playerDataManager = player.GetComponent<Player_DataManager>();

            // The refresh follows the increment so accuracy labels pick up the new shot count.
            playerDataManager.IncrementCurrentRoundShotsTaken();
            playerDataManager.UpdateDisplayStatComponents();
        }

        public int GetCurrentRoundTotalEasyTargets(GameObject player)
        {
            return 1;
        }

        /// <summary>
        /// The getters from here down forward straight to Player_DataManager and change nothing.
        /// </summary>
        public int GetCurrentRoundShotsTaken(GameObject player)
        {
            Player_DataManager playerDataManager = player.GetComponent<Player_DataManager>();

            return playerDataManager.GetCurrentRoundShotsTaken();
        }

        // Streak of consecutive hits without a miss. This will contribute to an accuracy bonus.
        public void ResetStreakCounter(GameObject player)
        {
            Player_DataManager playerDataManager = player.GetComponent<Player_DataManager>();

            playerDataManager.ResetStreakCounter();
        }

        public int GetCurrentRoundPositiveTargetsHit(GameObject player)
        {
            Player_DataManager playerDataManager = player.GetComponent<Player_DataManager>();

            return playerDataManager.GetCurrentRoundPositiveTargetsHit();
        }

        public int GetCurrentRoundNegativeTargetsHit(GameObject player)
        {
            Player_DataManager playerDataManager = player.GetComponent<Player_DataManager>();

            return playerDataManager.GetCurrentRoundNegativeTargetsHit();
        }

        public int GetCurrentRoundTargetsMissed(GameObject player)
        {
            Player_DataManager playerDataManager = player.GetComponent<Player_DataManager>();

            return playerDataManager.GetCurrentRoundTargetsMissed();
        }

        /// <summary>
        /// Records the event on the data manager first, then adds the event's bonus points to the
        /// round score.
        /// </summary>
        public void IncrementEventAchieved(GameObject player, EEventType eventType)
        {
            Player_DataManager playerDataManager = player.GetComponent<Player_DataManager>();

            playerDataManager.IncrementEventAchieved(eventType);
            CalculateInRoundScoreOnEventAchieved(player, eventType);
        }

        /// <summary>
        /// Handles one shot result. The default ETT_NotATarget stands for a shot that hit no
        /// target; it and negative targets break the streak, while any other type extends it. The
        /// streak is updated before the score call because CalculateInRoundScoreOnTargetHit awards
        /// its streak bonus from the new value. For example, the fifth positive hit in a row makes
        /// streak 5 and earns the bonus on that same hit.
        /// </summary>
        public void IncrementTargetsHit(GameObject player, ETargetType targetType = ETargetType.ETT_NotATarget)
        {
            Player_DataManager playerDataManager = player.GetComponent<Player_DataManager>();

            playerDataManager.IncrementTargetsHit(targetType);

            RoundStats roundStats = playerDataManager.GetRoundStats();

            if ((targetType == ETargetType.ETT_Negative_Any) || (targetType == ETargetType.ETT_NotATarget))
            {
                playerDataManager.ResetStreakCounter();
            }
            else
            {
                // Pre-increment: streak is raised first and the new value compared, so streak 4
                // with bestStreak 4 becomes 5 and sets bestStreak to 5.
                if (++roundStats.streak > roundStats.bestStreak)
                {
                    roundStats.bestStreak = roundStats.streak;
                }
            }

            CalculateInRoundScoreOnTargetHit(player, targetType);
        }

        public void IncrementPositiveTargetsHit(GameObject player, ETargetType targetType)
        {
        }

        /// <summary>
        /// Only counts through the data manager; it neither changes the score nor refreshes
        /// displays.
        /// </summary>
        public void IncrementNegativeTargetsHit(GameObject player)
        {
            Player_DataManager playerDataManager = player.GetComponent<Player_DataManager>();

            playerDataManager.IncrementNegativeTargetsHit();
        }

        public float GetActualRunTime(GameObject player)
        {
            Player_DataManager playerDataManager = player.GetComponent<Player_DataManager>();

            return playerDataManager.GetActualRunTime();
        }

        public float GetAdjustedRunTime(GameObject player)
        {
            Player_DataManager playerDataManager = player.GetComponent<Player_DataManager>();

            return playerDataManager.GetAdjustedRunTime();
        }

        public float GetFinalTime(GameObject player)
        {
            Player_DataManager playerDataManager = player.GetComponent<Player_DataManager>();

            return playerDataManager.GetFinalTime();
        }

        public int GetAccuracyStreakBonusPointValue(GameObject player)
        {
            Player_DataManager playerDataManager = player.GetComponent<Player_DataManager>();

            return playerDataManager.GetAccuracyStreakBonusPointValue();
        }

        public int GetHitStreak(GameObject player)
        {
            Player_DataManager playerDataManager = player.GetComponent<Player_DataManager>();

            return playerDataManager.GetHitStreak();
        }

        public void ProcessRoundStarted(GameObject player)
        {
            Player_DataManager playerDataManager = player.GetComponent<Player_DataManager>();

            playerDataManager.ProcessRoundStarted();
        }

        /// <summary>
        /// Order matters. The end-of-round bonuses are added to the round score before
        /// ProcessRoundCompleted and UpdateLevelScore, so the level score includes them. The
        /// displays are refreshed with the finished round's figures before StartNextRound runs.
        /// </summary>
        public void ProcessRoundCompleted(GameObject player)
        {
            Player_DataManager playerDataManager = player.GetComponent<Player_DataManager>();

            playerDataManager.PreProcessRoundCompleted();

            CalculateEndOfRoundScore(player);

            playerDataManager.ProcessRoundCompleted();

            // Update level score. 
            playerDataManager.UpdateLevelScore();

            playerDataManager.UpdateDisplayStatComponents();

            playerDataManager.StartNextRound();
        }

        /// <summary>
        /// Marks the bonus objective complete, then adds entry 1's points each time it is called.
        /// </summary>
        public void AddBonus(GameObject player)
        {
            Player_DataManager playerDataManager = player.GetComponent<Player_DataManager>();

            RoundStats roundStats = playerDataManager.GetRoundStats();

            roundStats.bonusObjectiveComplete = 1;
            // bonusObjectiveComplete is 1 here, so the product is just entry 1's Points. With 50
            // points, two calls add 100 to score, while bonusObjectivePoints stays 50 because it
            // is assigned, not summed.
            int bonusPoints = roundStats.bonusObjectiveComplete * scoringMetrics.bossBonusScoringSystemList[1].Points;

            roundStats.score += bonusPoints;
            roundStats.bonusObjectivePoints = bonusPoints;

            playerDataManager.UpdateDisplayStatComponents();
        }

        /// <summary>
        /// The target table is indexed by the target type's enum value. A negative Points entry
        /// lowers the score, which is then held at 0 or above.
        /// </summary>
        private void CalculateInRoundScoreOnTargetHit(GameObject player, ETargetType targetType)
        {
            Player_DataManager playerDataManager = player.GetComponent<Player_DataManager>();

            RoundStats roundStats = playerDataManager.GetRoundStats();

            roundStats.score += scoringMetrics.targetsHitScoringSystemList[(int)targetType].Points;

            // Keep score from going below 0.
            if (roundStats.score < 0)
            {
                roundStats.score = 0;
            }

            // Accuracy streak
            if ((roundStats.streak != 0) && ((roundStats.streak / 5f) % 1f == 0)) // 5 is the streak bonus amount.
            {
                // Reached when streak is a positive multiple of 5 (5, 10, 15...), since streak / 5
                // then has no fractional part; streak 7 gives 1.4 and no bonus. The bonus is added
                // after the zero clamp.
                roundStats.roundHitStreakBonus += roundStats.accuracyBonusPointValue;
                roundStats.score += roundStats.accuracyBonusPointValue;
            }

            // Negative targets add their table points to negativePoints. Misses (ETT_NotATarget)
            // still went through the score lookup above, but they count toward neither tally.
            if (targetType == ETargetType.ETT_Negative_Any)
            {
                roundStats.negativeTargetsHit++;
                roundStats.negativePoints += scoringMetrics.targetsHitScoringSystemList[(int)targetType].Points;
            }
            else if (targetType != ETargetType.ETT_NotATarget)
            {
                roundStats.positiveTargetsHit++;
                roundStats.positivePoints += scoringMetrics.targetsHitScoringSystemList[(int)targetType].Points;
            }

            playerDataManager.UpdateDisplayStatComponents();
        }

        /// <summary>
        /// Counts the damage on the data manager, then applies the matching turret table points;
        /// ETD_NotDamaged is the default.
        /// </summary>
        public void ApplyTurretDamage(GameObject player, ETurretDamage turretDamage = ETurretDamage.ETD_NotDamaged)
        {
            Player_DataManager playerDataManager = player.GetComponent<Player_DataManager>();

            playerDataManager.ApplyTurretDamage(turretDamage);

            CalculateInRoundScoreOnTurretDamage(player, turretDamage);
        }

        private void CalculateInRoundScoreOnTurretDamage(GameObject player, ETurretDamage turretDamage)
        {
            Player_DataManager playerDataManager = player.GetComponent<Player_DataManager>();

            RoundStats roundStats = playerDataManager.GetRoundStats();

            // Indexed by the damage enum's value; the result is floored at 0, like target scores.
            roundStats.score = roundStats.score + scoringMetrics.turretsScoringSystemList[(int)turretDamage].Points;

            if (roundStats.score < 0)
            {
                roundStats.score = 0;
            }

            playerDataManager.UpdateDisplayStatComponents();
        }

        private void CalculateInRoundScoreOnEventAchieved(GameObject player, EEventType eventType)
        {
            Player_DataManager playerDataManager = player.GetComponent<Player_DataManager>();

            RoundStats roundStats = playerDataManager.GetRoundStats();

            // Event bonuses are added without the zero floor that the other in-round calculations
            // apply, and each call counts one more achieved event.
            int eventAchievedScoreIncrement = scoringMetrics.eventBonusesScoringSystemList[(int)eventType].BonusPoints;

            roundStats.score = roundStats.score + eventAchievedScoreIncrement;

            roundStats.eventBonusesAchieved++;
            roundStats.eventBonusesPoints += eventAchievedScoreIncrement;

            playerDataManager.UpdateDisplayStatComponents();
        }

        /// <summary>
        /// Adds the time and accuracy bonuses at round end. Tier entries are
        /// "minutes:seconds:milliseconds" strings; e.g. "01:05:250" parses to 1*60 + 5 + 250/1000 =
        /// 65.25 s. RunTimeScoring must hold at least six entries, since index 5 is split too, and
        /// each entry needs three numeric parts or int.Parse throws.
        /// </summary>
        private void CalculateEndOfRoundScore(GameObject player)
        {
            Player_DataManager playerDataManager = player.GetComponent<Player_DataManager>();

            RoundStats roundStats = playerDataManager.GetRoundStats();

            // Combines the game controller's level ID with the player's round ID to pick the
            // round's properties.
            RoundProperties currentRound = levelData.levelProperties[mainGameController.CurrentLevelID].RoundProperties[playerDataManager.currentRoundID];

            int bonusPoints = 0;
            string[] splitTime;
            char[] splitCharacters = { ':' };
            float timeInSeconds;

            // Hours not accounted for, nor do I see the value in accounting for it.
            splitTime = currentRound.RunTimeScoring[0].RunTimeTotal.Split(splitCharacters);
            float fiveStarTier = int.Parse(splitTime[0]) * 60 + int.Parse(splitTime[1]) + int.Parse(splitTime[2]) / 1000f;
            splitTime = currentRound.RunTimeScoring[1].RunTimeTotal.Split(splitCharacters);
            float fourStarTier = int.Parse(splitTime[0]) * 60 + int.Parse(splitTime[1]) + int.Parse(splitTime[2]) / 1000f;
            splitTime = currentRound.RunTimeScoring[2].RunTimeTotal.Split(splitCharacters);
            float threeStarTier = int.Parse(splitTime[0]) * 60 + int.Parse(splitTime[1]) + int.Parse(splitTime[2]) / 1000f;
            splitTime = currentRound.RunTimeScoring[3].RunTimeTotal.Split(splitCharacters);
            float twoStarTier = int.Parse(splitTime[0]) * 60 + int.Parse(splitTime[1]) + int.Parse(splitTime[2]) / 1000f;
            splitTime = currentRound.RunTimeScoring[4].RunTimeTotal.Split(splitCharacters);
            float oneStarTier = int.Parse(splitTime[0]) * 60 + int.Parse(splitTime[1]) + int.Parse(splitTime[2]) / 1000f;
            splitTime = currentRound.RunTimeScoring[5].RunTimeTotal.Split(splitCharacters);

            // Star rankings are by actual time. Later, users may be able to choose between actual and adjusted times.
            // Truncate run time. 00:20:23654 is basically the same as 00:20:23 as we use a Time.deltaTime of 1/60 set. 1/1000 is a good precision.
            if (roundStats.runTime <= fiveStarTier + 0.00999f)
            {
                // Tiers are tested from five stars down and the first match wins, so the limits
                // must grow from entry 0 to entry 4. Each limit gets 0.00999 s of slack: with a
                // 65.25 s five-star tier, a run of 65.259 s still ranks five stars. Points come
                // from runTimeScoringSystemList at the index equal to the star count, so that list
                // needs six entries.
                roundStats.runTimeStarRanking = 5;
                bonusPoints = scoringMetrics.runTimeScoringSystemList[5].Points;
                roundStats.score += bonusPoints;
            }
            else if (roundStats.runTime <= fourStarTier + 0.00999f)
            {
                roundStats.runTimeStarRanking = 4;
                bonusPoints = scoringMetrics.runTimeScoringSystemList[4].Points;
                roundStats.score += bonusPoints;
            }
            else if (roundStats.runTime <= threeStarTier + 0.00999f)
            {
                roundStats.runTimeStarRanking = 3;
                bonusPoints = scoringMetrics.runTimeScoringSystemList[3].Points;
                roundStats.score += bonusPoints;
            }
            else if (roundStats.runTime <= twoStarTier + 0.00999f)
            {
                roundStats.runTimeStarRanking = 2;
                bonusPoints = scoringMetrics.runTimeScoringSystemList[2].Points;
                roundStats.score += bonusPoints;
            }
            else if (roundStats.runTime <= oneStarTier + 0.00999f)
            {
                roundStats.runTimeStarRanking = 1;
                bonusPoints = scoringMetrics.runTimeScoringSystemList[1].Points;
                roundStats.score += bonusPoints;
            }
            else
            {
                // A run slower than the one-star tier gets ranking 0 and the points in entry 0.
                roundStats.runTimeStarRanking = 0;
                bonusPoints = scoringMetrics.runTimeScoringSystemList[0].Points;
                roundStats.score += bonusPoints;
            }

            // Stored so the time bonus can be displayed as its own line.
            roundStats.runTimeStarRankingPoints = bonusPoints;

            // Targets in the round definition minus all targets hit, e.g. 5 + 4 + 3 + 2 - 10 = 4.
            roundStats.targetsMissed = currentRound.NumEasyTargets + currentRound.NumMediumTargets + currentRound.NumHardTargets + currentRound.NumNegativeTargets - roundStats.targetsHitTotal;

            if (((float)roundStats.positiveTargetsHit / roundStats.shotsTaken * 100) >= 80f)
            {
                // Accuracy bonuses use fixed values rather than a table: at least 80% earns 20,
                // 60% earns 15, 40% earns 10, 20% earns 5, and anything lower earns 0. For
                // example, 7 hits from 9 shots (77.8%) earns 15. With no shots the float division
                // is by zero: any hits give infinity and a bonus of 20, while no hits give NaN,
                // which fails every comparison and gets 0.
                roundStats.accuracyPercentageBonus = 20;
                roundStats.score += roundStats.accuracyPercentageBonus;
            }
            else if (((float)roundStats.positiveTargetsHit / roundStats.shotsTaken * 100) >= 60f)
            {
                roundStats.accuracyPercentageBonus = 15;
                roundStats.score += roundStats.accuracyPercentageBonus;
            }
            else if (((float)roundStats.positiveTargetsHit / roundStats.shotsTaken * 100) >= 40f)
            {
                roundStats.accuracyPercentageBonus = 10;
                roundStats.score += roundStats.accuracyPercentageBonus;
            }
            else if (((float)roundStats.positiveTargetsHit / roundStats.shotsTaken * 100) >= 20f)
            {
                roundStats.accuracyPercentageBonus = 5;
                roundStats.score += roundStats.accuracyPercentageBonus;
            }
            else
            {
                roundStats.accuracyPercentageBonus = 0;
                roundStats.score += roundStats.accuracyPercentageBonus;
            }
        }
    }
}
