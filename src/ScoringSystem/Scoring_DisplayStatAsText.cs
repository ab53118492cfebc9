/*
 * Writes one player statistic, chosen by StatType, into a UI Text label. Start finds the player by
 * the "Player" tag and the scene's Scoring_LevelData, then fills the label once. After that, other
 * code refreshes the label through RefreshText, which re-reads the player's round stats, level
 * stats and the current level's properties on every call. LoadData leaves the label unchanged
 * while the player, its Player_DataManager, the round stats or the level data are missing. Update
 * keeps searching for the level data until it exists.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace ScoringSystem
{
    // I named this to satisfy the unique name requirement for script files.
    public class Scoring_DisplayStatAsText : MonoBehaviour
    {
        /// <summary>
        /// Unity stores the chosen member as its integer value, and the members count up from 0 in
        /// declaration order. Inserting or reordering members therefore shifts what
        /// already-configured labels display, so new members belong at the end.
        /// </summary>
        public enum EStatType
        {
            EST_AccuracyPercentage = 0, // Positive targets hit / Shots taken.
            EST_HitStreak, // Hits in a row without a miss.
            /// <summary>
            /// Shows roundStats.accuracyBonusPointValue, the amount the scoring manager adds to the
            /// round score at every fifth consecutive hit.
            /// </summary>
            EST_HitStreakBonusPoints,
            EST_HitStreakPointTotal, // Hit streak bonus points earned in current round.
            EST_LevelExperiencePoints,
            EST_LevelName, // The name of the level. (i.e. - Recruit Park)
            EST_NumPositiveTargetsHit,
            EST_NumNegativeTargetsHit,
            EST_NumTotalTargetsHit,
            /// <summary>
            /// The four ratio members show hits of one target kind over that kind's count in the
            /// current round, e.g. "3/5".
            /// </summary>
            EST_NumEasyTargetsHitToTotalTargetRatio,
            EST_NumMediumTargetsHitToTotalTargetRatio,
            EST_NumHardTargetsHitToTotalTargetRatio,
            EST_NumNegativeTargetsHitToTotalTargetRatio,
            EST_NumPositivePoints,
            EST_NumNegativePoints,
            EST_RoundNumber,
            EST_BonusObjectiveComplete,
            EST_BonusObjectivePoints,
            EST_EventBonusesAchieved, // How may different Event Bonuses were achieved.
            EST_EventBonusesPoints, // Points for Event Bonuses achieved.
            EST_TurretHits,
            EST_RunTime, // Run time in minutes, seconds and ms as "00:00:00"
            EST_RunTimeStarRanking, // What star ranking did the player earn for this round.
            EST_RunTimeStarRankingPoints, // The points earned for the appropriate star ranking.
            EST_RunTimeStarTiers, // The run times for each star ranking tier.
            EST_Score, // Score earned for the current round.
            EST_FinalScore, // Score earned for all rounds cumulative.
            EST_StepsTakenCurrentRound,
            EST_StepsTakenCurrentLevel,
            EST_StepsTakenTotal,
            EST_PenaltyPoints,
            EST_AccuracyPercentageBonus,
            EST_RoundScoreWithTitle, //  Round Score followed by score
        }

        /// <summary>
        /// Picks which switch case in LoadData writes the label; it is set per label in the
        /// Inspector.
        /// </summary>
        public EStatType StatType;

        /// <summary>
        /// The label that LoadData overwrites; it must be assigned, since every case that writes
        /// text dereferences it.
        /// </summary>
        public Text text;

        /// <summary>
        /// Found by tag in Start or set through SetPlayer; while it is null, LoadData does nothing.
        /// </summary>
        private GameObject player;
        private Scoring_ScoringManagerMetrics scoringManagerMetrics;
        private Scoring_LevelData levelData;

        /// <summary>
        /// Public entry for other scripts; it reruns LoadData, so the label reflects the stats as
        /// they are at the moment of the call.
        /// </summary>
        public void RefreshText()
        {
            LoadData();
        }

        /// <summary>
        /// Returns before touching the label unless the player, its Player_DataManager, the round
        /// stats and the level data all exist, so a failed lookup leaves the previous text in
        /// place. Level-dependent cases index levelProperties by the manager's currentLevelID and
        /// RoundProperties by currentRoundID, so both IDs must be in range.
        /// </summary>
        void LoadData()
        {
            if (player == null)
            {
                return;
            }

            Player_DataManager playerDataManager = player.GetComponent<Player_DataManager>();

            if (playerDataManager == null)
            {
                return;
            }

            RoundStats roundStats = playerDataManager.GetRoundStats();
            LevelStats levelStats = playerDataManager.GetLevelStats();

            if (roundStats == null || playerDataManager == null || levelData == null)
            {
                return;
            }

            switch (StatType)
            {
                // With 7 positive hits from 9 shots, 7/9*100 = 77.78, which the "n0" format turns
                // into "78", giving "Accuracy:\n78%". The shotsTaken check skips the division when
                // no shot has been fired.
                case EStatType.EST_AccuracyPercentage:
                    if (roundStats.shotsTaken > 0)
                    {
                        text.text = "Accuracy:\n" + ((((float)roundStats.positiveTargetsHit / roundStats.shotsTaken) * 100).ToString("n0")) + "%";
                    }

                    break;
                case EStatType.EST_HitStreak:
                    text.text = "Hit Streak:\n" + roundStats.bestStreak + "Hits";
                    break;
                case EStatType.EST_HitStreakBonusPoints:
                    text.text = roundStats.accuracyBonusPointValue.ToString();
                    break;
                case EStatType.EST_NumPositiveTargetsHit:
                    text.text = roundStats.positiveTargetsHit.ToString();
                    break;
                case EStatType.EST_NumNegativeTargetsHit:
                    text.text = roundStats.negativeTargetsHit.ToString();
                    break;
                case EStatType.EST_NumTotalTargetsHit:
                    text.text = roundStats.targetsHitTotal.ToString();
                    break;
                case EStatType.EST_NumEasyTargetsHitToTotalTargetRatio:
                    text.text = roundStats.targetsHitPerType[0] + "/" + levelData.levelProperties[playerDataManager.currentLevelID].RoundProperties[playerDataManager.currentRoundID].NumEasyTargets;
                    break;
                case EStatType.EST_NumMediumTargetsHitToTotalTargetRatio:
                    text.text = roundStats.targetsHitPerType[1] + "/" + levelData.levelProperties[playerDataManager.currentLevelID].RoundProperties[playerDataManager.currentRoundID].NumMediumTargets;
                    break;
                case EStatType.EST_NumHardTargetsHitToTotalTargetRatio:
                    text.text = roundStats.targetsHitPerType[2] + "/" + levelData.levelProperties[playerDataManager.currentLevelID].RoundProperties[playerDataManager.currentRoundID].NumHardTargets;
                    break;
                case EStatType.EST_NumNegativeTargetsHitToTotalTargetRatio:
                    text.text = roundStats.targetsHitPerType[3] + "/" + levelData.levelProperties[playerDataManager.currentLevelID].RoundProperties[playerDataManager.currentRoundID].NumNegativeTargets;
                    break;
                case EStatType.EST_NumPositivePoints:
                    text.text = "Target Points: " + roundStats.positivePoints;
                    break;
                case EStatType.EST_NumNegativePoints:
                    text.text = roundStats.negativePoints.ToString();
                    break;
                case EStatType.EST_RoundNumber:
                    // currentRoundID is zero-based, so round ID 0 reads "Round 1 Complete".
                    text.text = "Round " + (playerDataManager.currentRoundID + 1) + " Complete";
                    break;
                case EStatType.EST_LevelName:
                    text.text = levelData.levelProperties[playerDataManager.currentLevelID].LevelName + " XP";
                    break;
                case EStatType.EST_LevelExperiencePoints:
                    // Shows the level score against the level's XP target, e.g. "450 of 1000 XP".
                    text.text = levelStats.score + " of " + levelData.levelProperties[playerDataManager.currentLevelID].LevelExperiencePoints + " XP";
                    break;
                case EStatType.EST_TurretHits:
                    text.text = roundStats.hitsFromTurret.ToString();
                    break;
                case EStatType.EST_RunTime:
                    // E.g. a runTime of 83.456 s gives 1 minute, 23 s and 456 ms, shown as
                    // "01:23:45". Only the TimeSpan's Minutes part is used, so whole hours are
                    // dropped from the display.
                    System.TimeSpan t = System.TimeSpan.FromSeconds(roundStats.runTime);
                    string answer = string.Format("{0:D2}:{1:D2}:{2:D2}",
                        t.Minutes,
                        t.Seconds,
                        t.Milliseconds / 10); // Each display of ms is two digits, need to truncate last digit of value (instead of being precise down to last digit, the ms are more closely related to 10s of ms)
                    text.text = "Final Time: " + answer;
                    break;
                case EStatType.EST_RunTimeStarRanking:
                    text.text = roundStats.runTimeStarRanking.ToString();
                    break;
                case EStatType.EST_RunTimeStarRankingPoints:
                    text.text = "+ Time Bonus: " + roundStats.runTimeStarRankingPoints;
                    break;
                case EStatType.EST_RunTimeStarTiers:
                    text.text = string.Empty;
                    // Count() comes from System.Linq. Every tier entry except the last is listed,
                    // one per line, with no trailing newline. With six entries, the loop writes
                    // entries 0 to 3 with newlines and the line after the loop appends entry 4.
                    int tierCount = levelData.levelProperties[playerDataManager.currentLevelID].RoundProperties[playerDataManager.currentRoundID].RunTimeScoring.Count();
                    for (int currentTier = 0; currentTier < tierCount - 2; currentTier++)
                    {
                        text.text += levelData.levelProperties[playerDataManager.currentLevelID].RoundProperties[playerDataManager.currentRoundID].RunTimeScoring[currentTier].RunTimeTotal + "\n";
                    }

                    text.text += levelData.levelProperties[playerDataManager.currentLevelID].RoundProperties[playerDataManager.currentRoundID].RunTimeScoring[tierCount - 2].RunTimeTotal;
                    break;
                case EStatType.EST_Score:
                    text.text = roundStats.score.ToString();
                    break;
                case EStatType.EST_FinalScore:
                    // This is the same level score that levelStats above holds, fetched again.
                    text.text = playerDataManager.GetLevelStats().score.ToString();
                    break;
                case EStatType.EST_BonusObjectiveComplete:
                    text.text = roundStats.bonusObjectiveComplete.ToString();
                    break;
                case EStatType.EST_BonusObjectivePoints:
                    text.text = roundStats.bonusObjectivePoints.ToString();
                    break;
                case EStatType.EST_EventBonusesAchieved:
                    text.text = roundStats.eventBonusesAchieved.ToString();
                    break;
                case EStatType.EST_EventBonusesPoints:
                    text.text = roundStats.eventBonusesPoints.ToString();
                    break;
                case EStatType.EST_StepsTakenCurrentRound:
                    // During a round transition the label keeps its previous text, so the round's
                    // final step count stays visible.
                    if (playerDataManager.IsInRoundTransition())
                    {
                        break;
                    }

                    text.text = "Steps (Round): " + roundStats.stepsTaken;
                    break;
                case EStatType.EST_StepsTakenCurrentLevel:
                    text.text = "Steps (Level): " + levelStats.stepsTaken;
                    break;
                case EStatType.EST_StepsTakenTotal:
                    text.text = "Steps (Total): <not implemented yet>";
                    break;
                case EStatType.EST_HitStreakPointTotal:
                    text.text = "+ Hit Streak Bonus: " + roundStats.roundHitStreakBonus;
                    break;
                case EStatType.EST_PenaltyPoints:
                    // Shows the part of the round score not explained by target points, time
                    // bonus, hit-streak bonus and accuracy bonus. E.g. a score of 150 against 100
                    // + 30 + 10 + 15 = 155 gives "- Penalties: -5". Anything else the scoring
                    // manager adds to or clamps in score lands in this figure, such as
                    // negative-target and turret points, event and objective bonuses, or the floor
                    // at zero.
                    text.text = "- Penalties: " + ((int)roundStats.score - (roundStats.positivePoints + roundStats.runTimeStarRankingPoints + roundStats.roundHitStreakBonus + roundStats.accuracyPercentageBonus));
                    break;
                // The percentage in this case uses Mathf.Round, so 7 of 9 shows "(78%)" before the
                // bonus value.
                case EStatType.EST_AccuracyPercentageBonus:
                    // As with EST_AccuracyPercentage, no shots leaves the label as it was.
                    if (roundStats.shotsTaken > 0)
                        text.text = "+ Accuracy Bonus (" + Mathf.Round(((float)roundStats.positiveTargetsHit / roundStats.shotsTaken) * 100) + "%): " + roundStats.accuracyPercentageBonus;
                    break;
                case EStatType.EST_RoundScoreWithTitle:
                    text.text = "Round Score: " + roundStats.score;
                    break;
            }
        }

        /// <summary>
        /// Locates the player and scoring components once, then fills the label immediately so it
        /// is not empty before the first RefreshText.
        /// </summary>
        void Start()
        {
            player = GameObject.FindWithTag("Player");
            scoringManagerMetrics = FindObjectOfType<Scoring_ScoringManagerMetrics>();
            levelData = FindObjectOfType<Scoring_LevelData>();

            LoadData();
        }

        /// <summary>
        /// Lets a caller supply the player object directly instead of relying on the tag lookup in
        /// Start.
        /// </summary>
        public void SetPlayer(GameObject GOplayer)
        {
            player = GOplayer;
        }

        void OnValidate()
        {
        }

        /// <summary>
        /// Retries the scene searches each frame while the references are null, so a label created
        /// before the level data object still picks it up later. It does not redraw the text
        /// itself.
        /// </summary>
        void Update()
        {
            if (levelData == null) 
            {
                levelData = FindObjectOfType<Scoring_LevelData>();
            }

            if (scoringManagerMetrics == null) 
            {
                scoringManagerMetrics = FindObjectOfType<Scoring_ScoringManagerMetrics>();
            }
        }
    }
}
