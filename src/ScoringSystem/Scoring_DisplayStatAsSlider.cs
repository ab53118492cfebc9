/*
 * Fills a UI slider from scoring data. Its range is the LevelExperiencePoints of the
 * Scoring_LevelData entry for the active scene's build index. Its value is either the player's
 * level score or a fixed share of that range. Start looks up the Player-tagged object, the scoring
 * metrics and the level data; Update keeps searching for the last two if they are missing. The
 * slider only changes when RefreshSlider runs, once at Start or whenever it is called from
 * outside.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace ScoringSystem
{
    public class Scoring_DisplayStatAsSlider : MonoBehaviour
    {
        /// <summary>
        /// Chooses what RefreshSlider writes to the slider value.
        /// </summary>
        public enum ESliderType
        {
            EST_CurrentScore,
            EST_BestScore
        }

        public ESliderType SliderType;
        public Slider slider;

        private GameObject player;
        private Scoring_ScoringManagerMetrics scoringManagerMetrics;
        private Scoring_LevelData levelData;

        /// <summary>
        /// Returns without changing the slider if the player, its Player_DataManager, the round
        /// stats or the level data is missing.
        /// </summary>
        public void RefreshSlider()
        {
            if (player == null)
            {
                return;
            }
            Player_DataManager playerData = player.GetComponent<Player_DataManager>();
            if (playerData == null)
            {
                return;
            }
            RoundStats roundStats = playerData.GetRoundStats();
            LevelStats levelStats = playerData.GetLevelStats();

            if (roundStats == null || playerData == null || levelData == null)
            {
                return;
            }
            // levelProperties is indexed by build index, so it needs an entry at every index up to
            // the current scene's.
            slider.maxValue = levelData.levelProperties[SceneManager.GetActiveScene().buildIndex].LevelExperiencePoints;

            switch (SliderType)
            {
                case ESliderType.EST_CurrentScore:
                    {
                        // Before the first shot of the round the value is left as it was.
                        if (roundStats.shotsTaken > 0)
                        {
                            slider.value = levelStats.score;
                        }
                        break;
                    }
                case ESliderType.EST_BestScore:
                    {
                        // A fixed seven-eighths of the range, not a stored score; for example, 800
                        // experience points gives 800 - 800/8 = 700.
                        slider.value = levelData.levelProperties[SceneManager.GetActiveScene().buildIndex].LevelExperiencePoints - (levelData.levelProperties[SceneManager.GetActiveScene().buildIndex].LevelExperiencePoints / 8.0f);
                    }
                    break;
            }
        }

        void Start()
        {
            player = GameObject.FindWithTag("Player");
            scoringManagerMetrics = FindObjectOfType<Scoring_ScoringManagerMetrics>();
            levelData = FindObjectOfType<Scoring_LevelData>();

            // A Scoring_LevelData that is missing at start is looked for again in Update, and
            // RefreshSlider sets the range once it is there.
            if (levelData != null)
                slider.maxValue = levelData.levelProperties[SceneManager.GetActiveScene().buildIndex].LevelExperiencePoints;
            RefreshSlider();
        }

        /// <summary>
        /// Replaces the object found by tag in Start; the next RefreshSlider reads its
        /// Player_DataManager.
        /// </summary>
        public void SetPlayer(GameObject GOplayer)
        {
            player = GOplayer;
        }

        /// <summary>
        /// Only looks the missing references up again; it does not refresh the slider.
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
