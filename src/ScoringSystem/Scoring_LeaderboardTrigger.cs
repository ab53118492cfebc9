using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace ScoringSystem
{
    // I named this to satisfy the unique name requirement for script files.
    public class Scoring_LeaderboardTrigger : MonoBehaviour
    {
        /// <summary>
        /// Set to 1 after the first player entry and never reset, so the leaderboard refreshes only
        /// once per object lifetime.
        /// </summary>
        private int noRepeat = 0;

        /// <summary>
        /// Both are looked up on parent objects in Start and are assumed to be present.
        /// </summary>
        WWW_OmniLiveClient omniLiveClient;
        WWW_OmniLiveLeaderboard omniLiveLeaderboard;

        private int previousNumberOfLevelsLoaded = 0;

        void Start()
        {
            omniLiveClient = GetComponentInParent<WWW_OmniLiveClient>();
            omniLiveLeaderboard = GetComponentInParent<WWW_OmniLiveLeaderboard>();
        }

        /// <summary>
        /// Only an object tagged "Player" starts the refresh.
        /// </summary>
        void OnTriggerEnter(Collider other)
        {
            // Entering Box causes visual Score Table of Level Select to update
            if (other.tag == "Player")
            {
                // noRepeat allows only one update when entering volume instead of when not in volume every frame.
                if (noRepeat == 0)
                {
                    // Level_Select doesn't need to push data as no data has changed.
                    if (SceneManager.GetActiveScene().buildIndex != 0)
                    {
                        // Outside build index 0, the level's data is updated and posted before the
                        // leaderboard views refresh, so the views can include the new entry.
                        omniLiveClient.UpdateDataOnLevelComplete();
                        omniLiveClient.PostLevelData();
                    }

                    omniLiveLeaderboard.UpdateViewsOnLevelComplete();
                    omniLiveLeaderboard.ViewDisplayCurrentUserMostRecentEntry();

                    // Check for Level_Select
                    if (SceneManager.GetActiveScene().buildIndex == 0)
                    {
                        UpdateLevelSelect();
                    }
                }

                noRepeat = 1;
            }
        }

        /// <summary>
        /// Refreshes the views. The overall scores are shown only when no level leaderboard is
        /// selected.
        /// </summary>
        void UpdateLevelSelect()
        {
            omniLiveLeaderboard.UpdateViewsOnLevelComplete();

            // Level Select
            if (omniLiveClient.myLeaderboardLevelName == WWW_OmniLiveClient.LeaderboardLevelName.TO_SF_Overall)
            {
                omniLiveLeaderboard.ViewDisplayOverallScores();
            }
        }

        void Update()
        {
            // Refreshes again whenever more levels have loaded since the last frame, because the
            // overall leaderboard fills in asynchronously.
            if (WWW_OverallLeaderboard.NumberOfLevelsLoaded > previousNumberOfLevelsLoaded)
            {
                UpdateLevelSelect();
            }

            previousNumberOfLevelsLoaded = WWW_OverallLeaderboard.NumberOfLevelsLoaded;
        }
    }
}
