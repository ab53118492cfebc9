/*
 * Declares the serializable records that hold round definitions and scoring point tables, plus a
 * component that fills the point tables from the "ScoringMetrics" JSON asset in Resources. On play
 * start, Load reads the asset and DeserializeJSON parses six named arrays into public lists.
 * Scoring_ScoringManager then indexes those lists by enum value when scoring. Reload reruns the
 * same load; if the asset is missing, only a log message is written and the lists keep their
 * Inspector contents.
 */
namespace ScoringSystem
{
    using System.Collections.Generic;
    using UnityEngine;
    using Newtonsoft.Json.Linq;
    using Newtonsoft.Json;
    using Omni;

    /// <summary>
    /// One star tier's time limit as "minutes:seconds:milliseconds", parsed by the scoring manager
    /// and listed by the run-time tier display.
    /// </summary>
    [System.Serializable]
    public class RunTimeScore
    {
        public string RunTimeTotal;
    }

    [System.Serializable]
    public class RoundProperties
    {
        [SerializeField]
        public int RoundID;
        [SerializeField]
        public string RoundName;
        [SerializeField]
        public int NumEasyTargets;
        [SerializeField]
        public int NumMediumTargets;
        [SerializeField]
        public int NumHardTargets;
        [SerializeField]
        public int NumNegativeTargets;
        /// <summary>
        /// Ordered from the five-star limit at index 0 downward; end-of-round scoring reads entries
        /// 0 through 5.
        /// </summary>
        [SerializeField]
        public List<RunTimeScore> RunTimeScoring;
    }

    [System.Serializable]
    public class RunTimeScoringSystem
    {
        /// <summary>
        /// Scoring looks entries up by list position, not by StarTier, so the list must be stored
        /// with tier 0 first.
        /// </summary>
        [SerializeField]
        public int StarTier;
        [SerializeField]
        public int Points;
    }

    [System.Serializable]
    public class TargetsHit
    {
        [SerializeField]
        public string TargetType;
        [SerializeField]
        public string TargetSize;
        /// <summary>
        /// Indexed by the ETargetType value; negative points reduce the score.
        /// </summary>
        [SerializeField]
        public int Points;
    }

    [System.Serializable]
    public class Bonus
    {
        [SerializeField]
        public string Completion;
        [SerializeField]
        public int Points;
    }

    [System.Serializable]
    public class Turrets
    {
        [SerializeField]
        public string TurretType;
        [SerializeField]
        public int Points;
        [SerializeField]
        public string Effect;
        [SerializeField]
        public int Duration;
    }

    [System.Serializable]
    public class Accuracy
    {
        [SerializeField]
        public int Streak;
        [SerializeField]
        public int BonusMultiplier;
        [SerializeField]
        public int BonusPoints;
    }

    [System.Serializable]
    public class EventBonuses
    {
        [SerializeField]
        public string Difficulty;
        [SerializeField]
        public int BonusPoints;
    }

    // I named this to satisfy the unique name requirement for script files.
    [System.Serializable]
    public class Scoring_ScoringManagerMetrics : MonoBehaviour
    {
        private string fileName = "ScoringMetrics";
        private JObject data;
        private TextAsset file;

        public List<RunTimeScoringSystem> runTimeScoringSystemList;
        public List<TargetsHit> targetsHitScoringSystemList;
        public List<Bonus> bossBonusScoringSystemList;
        public List<Turrets> turretsScoringSystemList;
        public List<Accuracy> accuracyScoringSystemList;
        public List<EventBonuses> eventBonusesScoringSystemList;

        public System.DateTime runTimeStart;

        public int accuracyPercentageBonusRoundMax = 20;

        /// <summary>
        /// Clears the current lists, then replaces each with a newly deserialized list, so code
        /// still holding an old list reference sees it empty. All six keys must exist in the JSON:
        /// a missing key makes the indexer return null, and the ToString call then throws.
        /// </summary>
        void DeserializeJSON()
        {
            if (data != null)
            {
                data.RemoveAll(); // Clear the JObject holding the JSON file.
            }

            data = JObject.Parse(file.text);

            runTimeScoringSystemList.Clear();
            targetsHitScoringSystemList.Clear();
            bossBonusScoringSystemList.Clear();
            turretsScoringSystemList.Clear();
            accuracyScoringSystemList.Clear();
            eventBonusesScoringSystemList.Clear();

            runTimeScoringSystemList = JsonConvert.DeserializeObject<List<RunTimeScoringSystem>>(data["RunTimeScoringSystem"].ToString());
            targetsHitScoringSystemList = JsonConvert.DeserializeObject<List<TargetsHit>>(data["TargetsHitScoringSystem"].ToString());
            bossBonusScoringSystemList = JsonConvert.DeserializeObject<List<Bonus>>(data["BossBonusScoringSystem"].ToString());
            turretsScoringSystemList = JsonConvert.DeserializeObject<List<Turrets>>(data["TurretsScoringSystem"].ToString());
            accuracyScoringSystemList = JsonConvert.DeserializeObject<List<Accuracy>>(data["AccuracyScoringSystem"].ToString());
            eventBonusesScoringSystemList = JsonConvert.DeserializeObject<List<EventBonuses>>(data["EventBonusesScoringSystem"].ToString());
        }

        void Load()
        {
            file = (TextAsset)Resources.Load(fileName, typeof(TextAsset));

            if (file == null)
            {
                Debug.Log("Scoring file not found");
            }
            else
            {
                DeserializeJSON();
            }
        }

        public void Reload()
        {
            Load();
        }

        void Start()
        {
            // Keeps the load out of edit-mode runs.
            if (Application.isPlaying)
            {
                Load();
            }
        }

        public void SerializeToJSON()
        {
        }

        /// <summary>
        /// Records the local wall-clock time, not game time.
        /// </summary>
        public void ResetRunTime()
        {
            runTimeStart = System.DateTime.Now;
        }
    }
}
