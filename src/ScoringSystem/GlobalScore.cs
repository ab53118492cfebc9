/*
 * Groups Unity UI references into three serializable holders so they can be set in the Inspector:
 * a highscore row, one level's score breakdown, and a personal-best notification. The classes
 * carry no logic of their own.
 */
using omniCommon;
using UnityEngine;
using UnityEngine.UI;
using OmniCore;
using ScoringSystem;
using OmniCore.AppStatus;

namespace ScoringSystem
{
    [System.Serializable]
    public class WWW_OmniLiveHighscores
    {
        /// <summary>
        /// One row of a highscore list, as rank, user name and score labels.
        /// </summary>
        public Text RankText;
        public Text UserNameText;
        public Text ScoreText;
    }

    [System.Serializable]
    public class WWW_OmniLiveLevelStats
    {
        /// <summary>
        /// Labels for one level's result, from total score through bonuses, penalties, completion
        /// time and accuracy.
        /// </summary>
        public Text ScoreText;
        public Text TargetPointsText;
        public Text TimeBonusText;
        public Text HitStreakBonusText;
        public Text AccuracyBonusText;
        public Text PenaltiesText;
        public Text CompletionTimeText;
        public Text AccuracyText;
    }

    [System.Serializable]
    public class PersonalBestNotification
    {
        /// <summary>
        /// GameObjects for the notification; the new and old top-score panels are separate objects.
        /// </summary>
        public GameObject TopScoreNotification;
        public GameObject NewTopScorePanel;
        public GameObject OldTopScorePanel;

        public Text NewHighScoreTextScore;
        public Text CurrentScoreText;
        public Text PersonalBestText;
    }
}
