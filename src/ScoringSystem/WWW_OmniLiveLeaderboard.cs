/*
 * Drives a leaderboard UI panel: it copies entries from a WWW_OmniLiveClient's four lists (online
 * all-time, month, week and local), or from the static sorted overall list, into five on-screen
 * rows, five entries per page, and fills two stats panels with the run just played and a stored
 * personal best. Other components push state in through SetPlayerDataFoundInDBIndex,
 * SetMostRecentTimeStampIndex and the found-flag setters, then call Initialize or
 * UpdateViewsOnLevelComplete, which cache the list counts that every row method bounds-checks
 * against. The active view set by UpdateActiveLeaderboardView and the shared paginationIndex
 * decide which list and which slice each display method writes. The page, top-score and rank
 * methods check bButtonsActive on their per-view branch, and Update recomputes that flag each
 * frame from a timer those methods reset.
 */
using System;       // for DateTime
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Linq;
using SimpleJSON;

namespace ScoringSystem
{
    /// <summary>
    /// Expects a WWW_OmniLiveClient on the same GameObject, fetched in Start, and a
    /// Player_DataManager somewhere in the scene; the row and panel arrays, header texts and button
    /// references are all assigned in the editor.
    /// </summary>
    public class WWW_OmniLiveLeaderboard : MonoBehaviour
    {
        /// <summary>
        /// UpdateOmniLiveLevelStatsView writes the level name here with the first six characters of
        /// the enum name removed and " Stats" appended; the main header below gets " Leaderboard"
        /// appended instead.
        /// </summary>
        public Text LevelNameStatsHeaderText;
        public Text LevelNameMainHeaderText;

        // in editor objects
        public GameObject leaderboardButtonAllTime;
        /// <summary>
        /// Together with leaderboardButtonAllTime these are recolored by
        /// UpdateActiveLeaderboardView, so each needs an Image and a child Text;
        /// ViewDisplayLocalOnly also reads a BoxCollider from the all-time, month and week buttons.
        /// </summary>
        public GameObject leaderboardButtonMonth;
        public GameObject leaderboardButtonWeek;
        public GameObject leaderboardButtonLocal;
        /// <summary>
        /// Holds the notification root and its two alternative panels; ShowPersonalBestNotification
        /// toggles them and HidePersonalBestNotification hides only the root.
        /// </summary>
        public PersonalBestNotification personalBestNotification;

        /// <summary>
        /// Set true by Initialize and never cleared within this class; IsInitialized exposes it.
        /// </summary>
        private bool bOmniLiveClientInitialized = false;

        /// <summary>
        /// Slot 0 shows the run just played; slot 1 shows the personal best stored for the active
        /// view, or the current run again when no stored entry is flagged.
        /// </summary>
        public WWW_OmniLiveLevelStats[] omniLiveLevelStatsView = new WWW_OmniLiveLevelStats[2];
        /// <summary>
        /// One entry per on-screen row; row i on page p shows list entry p *
        /// MAX_NUM_SCORES_DISPLAYED + i. The size reads the static field below, which is
        /// initialized before any instance field initializer runs, so the array starts with 5
        /// slots, and every loop here indexes all of them.
        /// </summary>
        public WWW_OmniLiveHighscores[] omniLiveHighScoresView = new WWW_OmniLiveHighscores[MAX_NUM_SCORES_DISPLAYED];

        /// <summary>
        /// Serves as both the row count and the page stride; with 5, page 2 covers list indices 10
        /// to 14.
        /// </summary>
        static int MAX_NUM_SCORES_DISPLAYED = 5;
        /// <summary>
        /// Zero-based page shared by every display method. ViewDisplayPageUp clamps it at 0, but
        /// ViewDisplayPageDown has no upper limit, so pages past the last entry show rank numbers
        /// with empty names and scores.
        /// </summary>
        private int paginationIndex = 0;

        // enums
        public enum EActiveLeaderboardView
        {
            /// <summary>
            /// Each value selects one of the client's lists and one of the per-view count,
            /// found-flag and found-index fields below; the overall leaderboard is not a value here
            /// but is chosen by the client's level name being TO_SF_Overall.
            /// </summary>
            AllTime,
            Monthly,
            Weekly,
            Local,
        }
        /// <summary>
        /// Within this class only UpdateActiveLeaderboardView assigns it, and Start sets it to
        /// AllTime; every display and stats method switches on it to choose its list.
        /// </summary>
        public EActiveLeaderboardView myActiveLeaderboardView = EActiveLeaderboardView.AllTime;

        // private state variable
        WWW_OmniLiveClient omniLiveClient;
        /// <summary>
        /// Compared with deltaTime in Update; a page or rank action resets deltaTime, so input is
        /// enabled again once more than this many seconds have passed.
        /// </summary>
        private float UIButtonRefreshDelay = -1f;       // wait # seconds before allowing user input again
        /// <summary>
        /// Seconds since the last page or rank action: Update adds Time.deltaTime every frame and
        /// the display methods set it back to 0.
        /// </summary>
        private float deltaTime = 0;
        /// <summary>
        /// Counts cached from the client's lists by Initialize (active view only) and
        /// UpdateViewsOnLevelComplete (all four). Rows are bounded by these cached values, not by
        /// the lists' live Count, so a cached count must not exceed its list's current length or a
        /// row will index past the end.
        /// </summary>
        private int numLeaderboardRecordsAllTime = 0;
        private int numLeaderboardRecordsMonth = 0;
        private int numLeaderboardRecordsWeek = 0;
        private int numLeaderboardRecordsLocal = 0;
        /// <summary>
        /// Located by type in Start, and looked up again in UpdateOmniLiveLevelStatsView if it is
        /// still null then.
        /// </summary>
        private Player_DataManager playerDataManager;
        /// <summary>
        /// Whether the player's entry was found in each list; outside callers set these through the
        /// Set methods, and UpdateOmniLiveLevelStatsView reads only the active view's flag to
        /// choose between the stored best and the current run.
        /// </summary>
        private bool bPlayerDataFoundInDBAllTime = false;
        private bool bPlayerDataFoundInDBMonth = false;
        private bool bPlayerDataFoundInDBWeek = false;
        private bool bPlayerDataFoundInDBLocal = false;
        /// <summary>
        /// Row index of the player's entry in each list, set through SetPlayerDataFoundInDBIndex.
        /// ViewDisplayCurrentUserRank pages to it and UpdateOmniLiveLevelStatsView reads the list
        /// entry at it, so it must be a valid index whenever the matching found flag is true.
        /// </summary>
        private int playerDataFoundInDBIndexAllTime = 0;
        private int playerDataFoundInDBIndexMonth = 0;
        private int playerDataFoundInDBIndexWeek = 0;
        private int playerDataFoundInDBIndexLocal = 0;
        /// <summary>
        /// Chooses the page shown by ViewDisplayCurrentUserMostRecentEntry; set through
        /// SetMostRecentTimeStampIndex and not tied to any one view.
        /// </summary>
        private int playerDataMostRecentTimeStampIndex = 0;
        private bool bButtonsActive = true;             // used for UIButtonRefreshDelay

        // Use this for initialization
        public void Start()
        {
            // Unity runs this once before the first frame. GetComponent only finds a client on
            // this same GameObject, and FindObjectOfType returns null when no Player_DataManager
            // exists yet, which UpdateOmniLiveLevelStatsView handles by looking again.
            omniLiveClient = GetComponent<WWW_OmniLiveClient>();
            playerDataManager = GameObject.FindObjectOfType<Player_DataManager>();
            //  Default View
            UpdateActiveLeaderboardView(EActiveLeaderboardView.AllTime);
        }

        /// <summary>
        /// Caches only the active view's list count, then fills the five rows' names and scores
        /// from the start of that list. The other three counts keep whatever they held, 0 at first,
        /// and rank texts are not written here, so ranks show whatever the editor or an earlier
        /// display call left.
        /// </summary>
        public void Initialize()
        {
            bOmniLiveClientInitialized = true;
            // Reading Count on the client's list throws if that list is null, so the client must
            // have created its lists before this is called.
            switch (myActiveLeaderboardView)
            {
                case EActiveLeaderboardView.AllTime:
                    numLeaderboardRecordsAllTime = omniLiveClient.leaderboardEntriesOnlineAll.Count;
                    break;
                case EActiveLeaderboardView.Monthly:
                    numLeaderboardRecordsMonth = omniLiveClient.leaderboardEntriesOnlineMonth.Count;
                    break;
                case EActiveLeaderboardView.Weekly:
                    numLeaderboardRecordsWeek = omniLiveClient.leaderboardEntriesOnlineWeek.Count;
                    break;
                case EActiveLeaderboardView.Local:
                    numLeaderboardRecordsLocal = omniLiveClient.leaderboardEntriesLocal.Count;
                    break;
                default:
                    break;
            }

            //  Off rip the bat populate the leaderboard
            for (int i = 0; i < MAX_NUM_SCORES_DISPLAYED; i++)
            {
                //  Only modify text if the DB has values for them
                switch (myActiveLeaderboardView)
                {
                    case EActiveLeaderboardView.AllTime:

                        // Rows past the end of the list are blanked rather than left with stale
                        // text: with 3 all-time entries, rows 0 to 2 are filled and rows 3 and 4
                        // become empty.
                        if (i < numLeaderboardRecordsAllTime)
                        {
                            omniLiveHighScoresView[i].UserNameText.text = omniLiveClient.leaderboardEntriesOnlineAll[i].username;
                            omniLiveHighScoresView[i].ScoreText.text = omniLiveClient.leaderboardEntriesOnlineAll[i].score.ToString();
                        }
                        else
                        {
                            omniLiveHighScoresView[i].UserNameText.text = string.Empty;
                            omniLiveHighScoresView[i].ScoreText.text = string.Empty;
                        }

                        break;

                    case EActiveLeaderboardView.Monthly:

                        // Same rule for the monthly list, bounded by the count just cached for it.
                        if (i < numLeaderboardRecordsMonth)
                        {
                            omniLiveHighScoresView[i].UserNameText.text = omniLiveClient.leaderboardEntriesOnlineMonth[i].username;
                            omniLiveHighScoresView[i].ScoreText.text = omniLiveClient.leaderboardEntriesOnlineMonth[i].score.ToString();
                        }
                        else
                        {
                            omniLiveHighScoresView[i].UserNameText.text = string.Empty;
                            omniLiveHighScoresView[i].ScoreText.text = string.Empty;
                        }

                        break;

                    case EActiveLeaderboardView.Weekly:

                        if (i < numLeaderboardRecordsWeek)
                        {
                            omniLiveHighScoresView[i].UserNameText.text = omniLiveClient.leaderboardEntriesOnlineWeek[i].username;
                            omniLiveHighScoresView[i].ScoreText.text = omniLiveClient.leaderboardEntriesOnlineWeek[i].score.ToString();
                        }
                        else
                        {
                            omniLiveHighScoresView[i].UserNameText.text = string.Empty;
                            omniLiveHighScoresView[i].ScoreText.text = string.Empty;
                        }

                        break;

                    case EActiveLeaderboardView.Local:

                        // The local list follows the same rule; a view other than the four enum
                        // values leaves every row untouched through the default case.
                        if (i < numLeaderboardRecordsLocal)
                        {
                            omniLiveHighScoresView[i].UserNameText.text = omniLiveClient.leaderboardEntriesLocal[i].username;
                            omniLiveHighScoresView[i].ScoreText.text = omniLiveClient.leaderboardEntriesLocal[i].score.ToString();
                        }
                        else
                        {
                            omniLiveHighScoresView[i].UserNameText.text = string.Empty;
                            omniLiveHighScoresView[i].ScoreText.text = string.Empty;
                        }

                        break;
                    default:
                        break;
                }

            }
        }

        /// <summary>
        /// Reports whether Initialize has run at least once; nothing in this class resets the flag.
        /// </summary>
        public bool IsInitialized()
        {
            return bOmniLiveClientInitialized;
        }

        /// <summary>
        /// Advances one page and rewrites every row's rank, name and score. The per-view branch
        /// runs only while bButtonsActive is true and the client is not on the overall level; the
        /// overall branch reads WWW_OverallLeaderboard.OverallLeaderboardListSorted and runs
        /// without checking bButtonsActive.
        /// </summary>
        public void ViewDisplayPageDown()
        {
            if (bButtonsActive && omniLiveClient.myLeaderboardLevelName != WWW_OmniLiveClient.LeaderboardLevelName.TO_SF_Overall)
            {
                // Restarts the timer that Update compares with UIButtonRefreshDelay.
                deltaTime = 0;

                // Incremented before the rows are filled, so the first page down from page 0 shows
                // list indices 5 to 9 with ranks "006" to "010".
                paginationIndex += 1;
                int listIndex = 0;
                for (int i = 0; i < MAX_NUM_SCORES_DISPLAYED; i++)
                {
                    listIndex = paginationIndex * MAX_NUM_SCORES_DISPLAYED + i;

                    // Pads the one-based rank to three digits: listIndex 8 gives "009", 9 gives
                    // "0" + "10" = "010", 98 gives "099", and 99 or more gives "100" and upward
                    // with no padding.
                    if (listIndex < 9)
                    {
                        omniLiveHighScoresView[i].RankText.text = "00" + (listIndex + 1).ToString();
                    }
                    else if (listIndex < 99)
                    {
                        omniLiveHighScoresView[i].RankText.text = "0" + (listIndex + 1).ToString();
                    }
                    else
                    {
                        omniLiveHighScoresView[i].RankText.text = (listIndex + 1).ToString();
                    }


                    // **********
                    switch (myActiveLeaderboardView)
                    {
                        case EActiveLeaderboardView.AllTime:

                            // This sum equals listIndex. Example: 12 all-time entries on page 2
                            // fill rows 0 and 1 from indices 10 and 11 and blank rows 2 to 4,
                            // while their ranks still read "013" to "015".
                            if ((paginationIndex * MAX_NUM_SCORES_DISPLAYED + i) < numLeaderboardRecordsAllTime)
                            {
                                omniLiveHighScoresView[i].UserNameText.text = omniLiveClient.leaderboardEntriesOnlineAll[listIndex].username;
                                omniLiveHighScoresView[i].ScoreText.text = omniLiveClient.leaderboardEntriesOnlineAll[listIndex].score.ToString();
                            }
                            else
                            {
                                omniLiveHighScoresView[i].UserNameText.text = string.Empty;
                                omniLiveHighScoresView[i].ScoreText.text = string.Empty;
                            }

                            break;
                        case EActiveLeaderboardView.Monthly:

                            // The monthly case reads the month list at the same listIndex, bounded
                            // by numLeaderboardRecordsMonth.
                            if ((paginationIndex * MAX_NUM_SCORES_DISPLAYED + i) < numLeaderboardRecordsMonth)
                            {
                                omniLiveHighScoresView[i].UserNameText.text = omniLiveClient.leaderboardEntriesOnlineMonth[listIndex].username;
                                omniLiveHighScoresView[i].ScoreText.text = omniLiveClient.leaderboardEntriesOnlineMonth[listIndex].score.ToString();
                            }
                            else
                            {
                                omniLiveHighScoresView[i].UserNameText.text = string.Empty;
                                omniLiveHighScoresView[i].ScoreText.text = string.Empty;
                            }

                            break;

                        case EActiveLeaderboardView.Weekly:

                            if ((paginationIndex * MAX_NUM_SCORES_DISPLAYED + i) < numLeaderboardRecordsWeek)
                            {
                                omniLiveHighScoresView[i].UserNameText.text = omniLiveClient.leaderboardEntriesOnlineWeek[listIndex].username;
                                omniLiveHighScoresView[i].ScoreText.text = omniLiveClient.leaderboardEntriesOnlineWeek[listIndex].score.ToString();
                            }
                            else
                            {
                                omniLiveHighScoresView[i].UserNameText.text = string.Empty;
                                omniLiveHighScoresView[i].ScoreText.text = string.Empty;
                            }

                            break;
                        case EActiveLeaderboardView.Local:

                            // Local rows use numLeaderboardRecordsLocal, which Initialize only
                            // refreshes while Local is the active view.
                            if ((paginationIndex * MAX_NUM_SCORES_DISPLAYED + i) < numLeaderboardRecordsLocal)
                            {
                                omniLiveHighScoresView[i].UserNameText.text = omniLiveClient.leaderboardEntriesLocal[listIndex].username;
                                omniLiveHighScoresView[i].ScoreText.text = omniLiveClient.leaderboardEntriesLocal[listIndex].score.ToString();
                            }
                            else
                            {
                                omniLiveHighScoresView[i].UserNameText.text = string.Empty;
                                omniLiveHighScoresView[i].ScoreText.text = string.Empty;
                            }

                            break;
                        default:
                            break;
                    }
                }
            }
            else if (omniLiveClient.myLeaderboardLevelName == WWW_OmniLiveClient.LeaderboardLevelName.TO_SF_Overall)
            {
                // Same paging as the per-view branch but over the shared sorted overall list;
                // Count is read directly, so that static list must already exist when this branch
                // runs.
                deltaTime = 0;

                paginationIndex += 1;
                int listIndex = 0;
                for (int i = 0; i < MAX_NUM_SCORES_DISPLAYED; i++)
                {
                    listIndex = paginationIndex * MAX_NUM_SCORES_DISPLAYED + i;

                    if (listIndex < 9)
                    {
                        omniLiveHighScoresView[i].RankText.text = "00" + (listIndex + 1).ToString();
                    }
                    else if (listIndex < 99)
                    {
                        omniLiveHighScoresView[i].RankText.text = "0" + (listIndex + 1).ToString();
                    }
                    else
                    {
                        omniLiveHighScoresView[i].RankText.text = (listIndex + 1).ToString();
                    }


                    // **********
                    if ((paginationIndex * MAX_NUM_SCORES_DISPLAYED + i) < WWW_OverallLeaderboard.OverallLeaderboardListSorted.Count)
                    {
                        // Overall entries are read by the same listIndex, so page 1 shows the
                        // sixth to tenth entries of the sorted list.
                        omniLiveHighScoresView[i].UserNameText.text = WWW_OverallLeaderboard.OverallLeaderboardListSorted[listIndex].username;
                        omniLiveHighScoresView[i].ScoreText.text = WWW_OverallLeaderboard.OverallLeaderboardListSorted[listIndex].score.ToString();
                    }
                    else
                    {
                        omniLiveHighScoresView[i].UserNameText.text = string.Empty;
                        omniLiveHighScoresView[i].ScoreText.text = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// Moves back one page, never below page 0, then rewrites every row the same way
        /// ViewDisplayPageDown does; pressing it on page 0 redraws page 0 and restarts the timer.
        /// </summary>
        public void ViewDisplayPageUp()
        {
            if (bButtonsActive && omniLiveClient.myLeaderboardLevelName != WWW_OmniLiveClient.LeaderboardLevelName.TO_SF_Overall)
            {
                deltaTime = 0;

                paginationIndex -= 1;
                // The clamp keeps listIndex non-negative; at page -1 it would be -5, which passes
                // the count test and then throws on the list read.
                if (paginationIndex < 0) paginationIndex = 0;
                int listIndex = 0;
                for (int i = 0; i < MAX_NUM_SCORES_DISPLAYED; i++)
                {
                    listIndex = paginationIndex * MAX_NUM_SCORES_DISPLAYED + i;

                    if (listIndex < 9)
                    {
                        omniLiveHighScoresView[i].RankText.text = "00" + (listIndex + 1).ToString();
                    }
                    else if (listIndex < 99)
                    {
                        omniLiveHighScoresView[i].RankText.text = "0" + (listIndex + 1).ToString();
                    }
                    else
                    {
                        omniLiveHighScoresView[i].RankText.text = (listIndex + 1).ToString();
                    }


                    // **********
                    switch (myActiveLeaderboardView)
                    {
                        case EActiveLeaderboardView.AllTime:

                            if ((paginationIndex * MAX_NUM_SCORES_DISPLAYED + i) < numLeaderboardRecordsAllTime)
                            {
                                // All-time rows on the current page; the bound uses the cached
                                // count, not the list's live Count.
                                omniLiveHighScoresView[i].UserNameText.text = omniLiveClient.leaderboardEntriesOnlineAll[listIndex].username;
                                omniLiveHighScoresView[i].ScoreText.text = omniLiveClient.leaderboardEntriesOnlineAll[listIndex].score.ToString();
                            }
                            else
                            {
                                omniLiveHighScoresView[i].UserNameText.text = string.Empty;
                                omniLiveHighScoresView[i].ScoreText.text = string.Empty;
                            }

                            break;
                        case EActiveLeaderboardView.Monthly:

                            if ((paginationIndex * MAX_NUM_SCORES_DISPLAYED + i) < numLeaderboardRecordsMonth)
                            {
                                omniLiveHighScoresView[i].UserNameText.text = omniLiveClient.leaderboardEntriesOnlineMonth[listIndex].username;
                                omniLiveHighScoresView[i].ScoreText.text = omniLiveClient.leaderboardEntriesOnlineMonth[listIndex].score.ToString();
                            }
                            else
                            {
                                omniLiveHighScoresView[i].UserNameText.text = string.Empty;
                                omniLiveHighScoresView[i].ScoreText.text = string.Empty;
                            }

                            break;

                        case EActiveLeaderboardView.Weekly:

                            if ((paginationIndex * MAX_NUM_SCORES_DISPLAYED + i) < numLeaderboardRecordsWeek)
                            {
                                // Weekly rows read the week list at listIndex, bounded by
                                // numLeaderboardRecordsWeek.
                                omniLiveHighScoresView[i].UserNameText.text = omniLiveClient.leaderboardEntriesOnlineWeek[listIndex].username;
                                omniLiveHighScoresView[i].ScoreText.text = omniLiveClient.leaderboardEntriesOnlineWeek[listIndex].score.ToString();
                            }
                            else
                            {
                                omniLiveHighScoresView[i].UserNameText.text = string.Empty;
                                omniLiveHighScoresView[i].ScoreText.text = string.Empty;
                            }

                            break;
                        case EActiveLeaderboardView.Local:

                            if ((paginationIndex * MAX_NUM_SCORES_DISPLAYED + i) < numLeaderboardRecordsLocal)
                            {
                                omniLiveHighScoresView[i].UserNameText.text = omniLiveClient.leaderboardEntriesLocal[listIndex].username;
                                omniLiveHighScoresView[i].ScoreText.text = omniLiveClient.leaderboardEntriesLocal[listIndex].score.ToString();
                            }
                            else
                            {
                                omniLiveHighScoresView[i].UserNameText.text = string.Empty;
                                omniLiveHighScoresView[i].ScoreText.text = string.Empty;
                            }

                            break;
                        default:
                            break;
                    }
                }
            }
            else if (omniLiveClient.myLeaderboardLevelName == WWW_OmniLiveClient.LeaderboardLevelName.TO_SF_Overall)
            {
                // The overall branch also clamps at page 0 and, like its page-down counterpart,
                // does not check bButtonsActive.
                deltaTime = 0;

                paginationIndex -= 1;
                if (paginationIndex < 0) paginationIndex = 0;
                int listIndex = 0;
                for (int i = 0; i < MAX_NUM_SCORES_DISPLAYED; i++)
                {
                    listIndex = paginationIndex * MAX_NUM_SCORES_DISPLAYED + i;

                    if (listIndex < 9)
                    {
                        omniLiveHighScoresView[i].RankText.text = "00" + (listIndex + 1).ToString();
                    }
                    else if (listIndex < 99)
                    {
                        omniLiveHighScoresView[i].RankText.text = "0" + (listIndex + 1).ToString();
                    }
                    else
                    {
                        omniLiveHighScoresView[i].RankText.text = (listIndex + 1).ToString();
                    }


                    // **********
                    if ((paginationIndex * MAX_NUM_SCORES_DISPLAYED + i) < WWW_OverallLeaderboard.OverallLeaderboardListSorted.Count)
                    {
                        omniLiveHighScoresView[i].UserNameText.text = WWW_OverallLeaderboard.OverallLeaderboardListSorted[listIndex].username;
                        omniLiveHighScoresView[i].ScoreText.text = WWW_OverallLeaderboard.OverallLeaderboardListSorted[listIndex].score.ToString();
                    }
                    else
                    {
                        omniLiveHighScoresView[i].UserNameText.text = string.Empty;
                        omniLiveHighScoresView[i].ScoreText.text = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// Returns to page 0 and writes ranks with the first five entries of the active list, or of
        /// the overall list when the client is on TO_SF_Overall. UpdateOmniLiveHighscoresView and
        /// ViewDisplayLocalOnly call it after their state changes.
        /// </summary>
        public void ViewDisplayTopScores()
        {
            if (bButtonsActive && omniLiveClient.myLeaderboardLevelName != WWW_OmniLiveClient.LeaderboardLevelName.TO_SF_Overall)
            {
                deltaTime = 0;

                paginationIndex = 0;

                for (int i = 0; i < MAX_NUM_SCORES_DISPLAYED; i++)
                {
                    // Here i runs from 0 to 4, so the fixed "00" prefix gives "001" to "005" and
                    // the three-digit padding used elsewhere is not needed.
                    omniLiveHighScoresView[i].RankText.text = "00" + (i + 1).ToString();

                    // **********
                    switch (myActiveLeaderboardView)
                    {
                        case EActiveLeaderboardView.AllTime:

                            if (i < numLeaderboardRecordsAllTime)
                            {
                                omniLiveHighScoresView[i].UserNameText.text = omniLiveClient.leaderboardEntriesOnlineAll[i].username;
                                // Indexed by i directly because the page is 0, so row i shows list
                                // entry i.
                                omniLiveHighScoresView[i].ScoreText.text = omniLiveClient.leaderboardEntriesOnlineAll[i].score.ToString();
                            }
                            else
                            {
                                omniLiveHighScoresView[i].UserNameText.text = string.Empty;
                                omniLiveHighScoresView[i].ScoreText.text = string.Empty;
                            }

                            break;
                        case EActiveLeaderboardView.Monthly:

                            if (i < numLeaderboardRecordsMonth)
                            {
                                omniLiveHighScoresView[i].UserNameText.text = omniLiveClient.leaderboardEntriesOnlineMonth[i].username;
                                omniLiveHighScoresView[i].ScoreText.text = omniLiveClient.leaderboardEntriesOnlineMonth[i].score.ToString();
                            }
                            else
                            {
                                omniLiveHighScoresView[i].UserNameText.text = string.Empty;
                                omniLiveHighScoresView[i].ScoreText.text = string.Empty;
                            }

                            break;

                        case EActiveLeaderboardView.Weekly:

                            if (i < numLeaderboardRecordsWeek)
                            {
                                omniLiveHighScoresView[i].UserNameText.text = omniLiveClient.leaderboardEntriesOnlineWeek[i].username;
                                omniLiveHighScoresView[i].ScoreText.text = omniLiveClient.leaderboardEntriesOnlineWeek[i].score.ToString();
                            }
                            else
                            {
                                omniLiveHighScoresView[i].UserNameText.text = string.Empty;
                                omniLiveHighScoresView[i].ScoreText.text = string.Empty;
                            }

                            break;
                        case EActiveLeaderboardView.Local:

                            if (i < numLeaderboardRecordsLocal)
                            {
                                // A list shorter than five leaves the remaining rows blank, so an
                                // empty local list shows five ranks with no names or scores.
                                omniLiveHighScoresView[i].UserNameText.text = omniLiveClient.leaderboardEntriesLocal[i].username;
                                omniLiveHighScoresView[i].ScoreText.text = omniLiveClient.leaderboardEntriesLocal[i].score.ToString();
                            }
                            else
                            {
                                omniLiveHighScoresView[i].UserNameText.text = string.Empty;
                                omniLiveHighScoresView[i].ScoreText.text = string.Empty;
                            }

                            break;
                        default:
                            break;
                    }
                }
            }
            else if (omniLiveClient.myLeaderboardLevelName == WWW_OmniLiveClient.LeaderboardLevelName.TO_SF_Overall)
            {
                deltaTime = 0;

                paginationIndex = 0;

                for (int i = 0; i < MAX_NUM_SCORES_DISPLAYED; i++)
                {
                    omniLiveHighScoresView[i].RankText.text = "00" + (i + 1).ToString();

                    // When the overall list is null the rows keep their previous names and scores
                    // and only the rank texts are rewritten.
                    if (WWW_OverallLeaderboard.OverallLeaderboardListSorted != null)
                    {
                        if (i < WWW_OverallLeaderboard.OverallLeaderboardListSorted.Count)
                        {
                            omniLiveHighScoresView[i].UserNameText.text = WWW_OverallLeaderboard.OverallLeaderboardListSorted[i].username;
                            omniLiveHighScoresView[i].ScoreText.text = WWW_OverallLeaderboard.OverallLeaderboardListSorted[i].score.ToString();
                        }
                        else
                        {
                            omniLiveHighScoresView[i].UserNameText.text = string.Empty;
                            omniLiveHighScoresView[i].ScoreText.text = string.Empty;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Jumps to the page holding playerDataMostRecentTimeStampIndex in the active view's list
        /// and fills the rows. It neither checks bButtonsActive nor resets deltaTime, and it has no
        /// overall-leaderboard branch, so it always reads one of the four client lists.
        /// </summary>
        public void ViewDisplayCurrentUserMostRecentEntry()
        {
            // Integer division picks the page: index 12 gives 12 / 5 = 2, showing indices 10 to 14
            // with ranks "011" to "015". Any value of 0 or below maps to page 0; without this
            // test, -7 / 5 would give page -1 and negative list indices.
            if (playerDataMostRecentTimeStampIndex > 0)
            {
                paginationIndex = playerDataMostRecentTimeStampIndex / MAX_NUM_SCORES_DISPLAYED;
            }
            else
            {
                paginationIndex = 0;
            }

            int listIndex = 0;
            for (int i = 0; i < MAX_NUM_SCORES_DISPLAYED; i++)
            {
                listIndex = paginationIndex * MAX_NUM_SCORES_DISPLAYED + i;

                if (listIndex < 9)
                {
                    omniLiveHighScoresView[i].RankText.text = "00" + (listIndex + 1).ToString();
                }
                else if (listIndex < 99)
                {
                    omniLiveHighScoresView[i].RankText.text = "0" + (listIndex + 1).ToString();
                }
                else
                {
                    omniLiveHighScoresView[i].RankText.text = (listIndex + 1).ToString();
                }


                // **********
                switch (myActiveLeaderboardView)
                {
                    case EActiveLeaderboardView.AllTime:

                        // Rows beyond the cached all-time count are blanked, so an index near the
                        // end of a short list shows a partly empty page.
                        if ((paginationIndex * MAX_NUM_SCORES_DISPLAYED + i) < numLeaderboardRecordsAllTime)
                        {
                            omniLiveHighScoresView[i].UserNameText.text = omniLiveClient.leaderboardEntriesOnlineAll[listIndex].username;
                            omniLiveHighScoresView[i].ScoreText.text = omniLiveClient.leaderboardEntriesOnlineAll[listIndex].score.ToString();
                        }
                        else
                        {
                            omniLiveHighScoresView[i].UserNameText.text = string.Empty;
                            omniLiveHighScoresView[i].ScoreText.text = string.Empty;
                        }

                        break;
                    case EActiveLeaderboardView.Monthly:

                        if ((paginationIndex * MAX_NUM_SCORES_DISPLAYED + i) < numLeaderboardRecordsMonth)
                        {
                            omniLiveHighScoresView[i].UserNameText.text = omniLiveClient.leaderboardEntriesOnlineMonth[listIndex].username;
                            omniLiveHighScoresView[i].ScoreText.text = omniLiveClient.leaderboardEntriesOnlineMonth[listIndex].score.ToString();
                        }
                        else
                        {
                            omniLiveHighScoresView[i].UserNameText.text = string.Empty;
                            omniLiveHighScoresView[i].ScoreText.text = string.Empty;
                        }

                        break;

                    case EActiveLeaderboardView.Weekly:

                        if ((paginationIndex * MAX_NUM_SCORES_DISPLAYED + i) < numLeaderboardRecordsWeek)
                        {
                            omniLiveHighScoresView[i].UserNameText.text = omniLiveClient.leaderboardEntriesOnlineWeek[listIndex].username;
                            omniLiveHighScoresView[i].ScoreText.text = omniLiveClient.leaderboardEntriesOnlineWeek[listIndex].score.ToString();
                        }
                        else
                        {
                            omniLiveHighScoresView[i].UserNameText.text = string.Empty;
                            omniLiveHighScoresView[i].ScoreText.text = string.Empty;
                        }

                        break;
                    case EActiveLeaderboardView.Local:

                        // The local case uses the same index and page for the local list, so the
                        // stored index must refer to a row of whichever list is active.
                        if ((paginationIndex * MAX_NUM_SCORES_DISPLAYED + i) < numLeaderboardRecordsLocal)
                        {
                            omniLiveHighScoresView[i].UserNameText.text = omniLiveClient.leaderboardEntriesLocal[listIndex].username;
                            omniLiveHighScoresView[i].ScoreText.text = omniLiveClient.leaderboardEntriesLocal[listIndex].score.ToString();
                        }
                        else
                        {
                            omniLiveHighScoresView[i].UserNameText.text = string.Empty;
                            omniLiveHighScoresView[i].ScoreText.text = string.Empty;
                        }

                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Pages to the player's own entry and fills the rows; on the overall level it uses the
        /// all-time index to choose the page over the sorted overall list.
        /// </summary>
        public void ViewDisplayCurrentUserRank()
        {
            if (bButtonsActive && omniLiveClient.myLeaderboardLevelName != WWW_OmniLiveClient.LeaderboardLevelName.TO_SF_Overall)
            {
                deltaTime = 0;

                // Display the current user's rank by default, from the player's row in the active view
                int playerDataFoundInDBIndex = myActiveLeaderboardView == EActiveLeaderboardView.Monthly ? playerDataFoundInDBIndexMonth : myActiveLeaderboardView == EActiveLeaderboardView.Weekly ? playerDataFoundInDBIndexWeek : myActiveLeaderboardView == EActiveLeaderboardView.Local ? playerDataFoundInDBIndexLocal : playerDataFoundInDBIndexAllTime;
                // The nested conditional above picks the index stored for the active view, falling
                // back to the all-time index for AllTime and any other value. Example: Weekly with
                // index 7 gives page 7 / 5 = 1, showing indices 5 to 9 with the player's row at
                // row 2.
                if (playerDataFoundInDBIndex > 0)
                {
                    paginationIndex = playerDataFoundInDBIndex / MAX_NUM_SCORES_DISPLAYED;
                }
                else
                {
                    paginationIndex = 0;
                }

                // Display the results
                int listIndex = 0;
                for (int i = 0; i < MAX_NUM_SCORES_DISPLAYED; i++)
                {
                    listIndex = paginationIndex * MAX_NUM_SCORES_DISPLAYED + i;

                    if (listIndex < 9)
                    {
                        omniLiveHighScoresView[i].RankText.text = "00" + (listIndex + 1).ToString();
                    }
                    else if (listIndex < 99)
                    {
                        omniLiveHighScoresView[i].RankText.text = "0" + (listIndex + 1).ToString();
                    }
                    else
                    {
                        omniLiveHighScoresView[i].RankText.text = (listIndex + 1).ToString();
                    }


                    // **********
                    switch (myActiveLeaderboardView)
                    {
                        case EActiveLeaderboardView.AllTime:
                            // The player's own row lands at row index playerDataFoundInDBIndex % 5
                            // on this page, filled like every other row.
                            if ((paginationIndex * MAX_NUM_SCORES_DISPLAYED + i) < numLeaderboardRecordsAllTime)
                            {
                                omniLiveHighScoresView[i].UserNameText.text = omniLiveClient.leaderboardEntriesOnlineAll[listIndex].username;
                                omniLiveHighScoresView[i].ScoreText.text = omniLiveClient.leaderboardEntriesOnlineAll[listIndex].score.ToString();
                            }
                            else
                            {
                                omniLiveHighScoresView[i].UserNameText.text = string.Empty;
                                omniLiveHighScoresView[i].ScoreText.text = string.Empty;
                            }

                            break;
                        case EActiveLeaderboardView.Monthly:

                            if ((paginationIndex * MAX_NUM_SCORES_DISPLAYED + i) < numLeaderboardRecordsMonth)
                            {
                                omniLiveHighScoresView[i].UserNameText.text = omniLiveClient.leaderboardEntriesOnlineMonth[listIndex].username;
                                omniLiveHighScoresView[i].ScoreText.text = omniLiveClient.leaderboardEntriesOnlineMonth[listIndex].score.ToString();
                            }
                            else
                            {
                                omniLiveHighScoresView[i].UserNameText.text = string.Empty;
                                omniLiveHighScoresView[i].ScoreText.text = string.Empty;
                            }

                            break;

                        case EActiveLeaderboardView.Weekly:

                            // Weekly rows use numLeaderboardRecordsWeek for their bound, as in the
                            // other paging methods.
                            if ((paginationIndex * MAX_NUM_SCORES_DISPLAYED + i) < numLeaderboardRecordsWeek)
                            {
                                omniLiveHighScoresView[i].UserNameText.text = omniLiveClient.leaderboardEntriesOnlineWeek[listIndex].username;
                                omniLiveHighScoresView[i].ScoreText.text = omniLiveClient.leaderboardEntriesOnlineWeek[listIndex].score.ToString();
                            }
                            else
                            {
                                omniLiveHighScoresView[i].UserNameText.text = string.Empty;
                                omniLiveHighScoresView[i].ScoreText.text = string.Empty;
                            }

                            break;
                        case EActiveLeaderboardView.Local:

                            if ((paginationIndex * MAX_NUM_SCORES_DISPLAYED + i) < numLeaderboardRecordsLocal)
                            {
                                omniLiveHighScoresView[i].UserNameText.text = omniLiveClient.leaderboardEntriesLocal[listIndex].username;
                                omniLiveHighScoresView[i].ScoreText.text = omniLiveClient.leaderboardEntriesLocal[listIndex].score.ToString();
                            }
                            else
                            {
                                omniLiveHighScoresView[i].UserNameText.text = string.Empty;
                                omniLiveHighScoresView[i].ScoreText.text = string.Empty;
                            }

                            break;
                        default:
                            break;
                    }

                }
            }
            else if (omniLiveClient.myLeaderboardLevelName == WWW_OmniLiveClient.LeaderboardLevelName.TO_SF_Overall)
            {
                // The overall branch reuses playerDataFoundInDBIndexAllTime to choose the page, so
                // the index from the all-time list also decides which page of the overall list is
                // shown.
                deltaTime = 0;

                // Display the current user's rank by default
                if (playerDataFoundInDBIndexAllTime > 0)
                {
                    paginationIndex = playerDataFoundInDBIndexAllTime / MAX_NUM_SCORES_DISPLAYED;
                }
                else
                {
                    paginationIndex = 0;
                }

                // Display the results
                int listIndex = 0;
                for (int i = 0; i < MAX_NUM_SCORES_DISPLAYED; i++)
                {
                    listIndex = paginationIndex * MAX_NUM_SCORES_DISPLAYED + i;

                    if (listIndex < 9)
                    {
                        omniLiveHighScoresView[i].RankText.text = "00" + (listIndex + 1).ToString();
                    }
                    else if (listIndex < 99)
                    {
                        omniLiveHighScoresView[i].RankText.text = "0" + (listIndex + 1).ToString();
                    }
                    else
                    {
                        omniLiveHighScoresView[i].RankText.text = (listIndex + 1).ToString();
                    }


                    // **********
                    if ((paginationIndex * MAX_NUM_SCORES_DISPLAYED + i) < WWW_OverallLeaderboard.OverallLeaderboardListSorted.Count)
                    {
                        // Rows beyond the overall list's Count are blanked while their ranks still
                        // show.
                        omniLiveHighScoresView[i].UserNameText.text = WWW_OverallLeaderboard.OverallLeaderboardListSorted[listIndex].username;
                        omniLiveHighScoresView[i].ScoreText.text = WWW_OverallLeaderboard.OverallLeaderboardListSorted[listIndex].score.ToString();
                    }
                    else
                    {
                        omniLiveHighScoresView[i].UserNameText.text = string.Empty;
                        omniLiveHighScoresView[i].ScoreText.text = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// Locks the panel to the local list: highlights Local, greys out and disables the other
        /// three buttons, then redraws the rows and both stats panels.
        /// </summary>
        public void ViewDisplayLocalOnly()
        {
            // Switch to local and do not allow these buttons

            // Change button active colors in the UI
            UpdateActiveLeaderboardView(EActiveLeaderboardView.Local);

            // Shut off event bindings and make buttons look greyed out
            GameObject[] buttons = { leaderboardButtonAllTime, leaderboardButtonMonth, leaderboardButtonWeek };
            // Runs after UpdateActiveLeaderboardView because that call sets the grey buttons to
            // full alpha; in the reverse order the 0.1 alpha set here would be overwritten.
            foreach (var item in buttons)
            {
                // Each of the three buttons needs a BoxCollider, an Image and a Text in itself or
                // its children, since each component is used without a null test; disabling the
                // collider is what stops the button from reacting.
                var collidingObject = item.GetComponent<BoxCollider>();
                collidingObject.enabled = false;

                var buttonImage = item.GetComponent<Image>();
                Color buttonImageColor = buttonImage.color;
                buttonImageColor.a = 0.1f;
                buttonImage.color = buttonImageColor;

                var buttonText = item.GetComponentInChildren<Text>();
                Color buttonTextColor = buttonText.color;
                buttonTextColor.a = 0.1f;
                buttonText.color = buttonTextColor;

                // The font shrink is applied on every call, so calling this method twice reduces
                // the text size by 60 in total.
                buttonText.text = "Not Available";
                buttonText.fontSize -= 30;
            }


            // then display leaderboard: top scores and person's stats
            ViewDisplayTopScores();
            // Panel 1 now uses the local found flag and index, because the active view was
            // switched to Local first.
            UpdateOmniLiveLevelStatsView();
        }

        /// <summary>
        /// Shows page 0 of the sorted overall list whatever the active view is; with a null list
        /// only the rank texts change, and nothing happens while bButtonsActive is false.
        /// </summary>
        public void ViewDisplayOverallScores()
        {
            if (bButtonsActive)
            {
                deltaTime = 0;

                paginationIndex = 0;

                // Ranks "001" to "005", as in ViewDisplayTopScores.
                for (int i = 0; i < MAX_NUM_SCORES_DISPLAYED; i++)
                {
                    omniLiveHighScoresView[i].RankText.text = "00" + (i + 1).ToString();

                    if (WWW_OverallLeaderboard.OverallLeaderboardListSorted != null)
                    {
                        if (i < WWW_OverallLeaderboard.OverallLeaderboardListSorted.Count)
                        {
                            omniLiveHighScoresView[i].UserNameText.text = WWW_OverallLeaderboard.OverallLeaderboardListSorted[i].username;
                            omniLiveHighScoresView[i].ScoreText.text = WWW_OverallLeaderboard.OverallLeaderboardListSorted[i].score.ToString();
                        }
                        else
                        {
                            omniLiveHighScoresView[i].UserNameText.text = string.Empty;
                            omniLiveHighScoresView[i].ScoreText.text = string.Empty;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes all four cached counts before redrawing, since both redraws bound their rows
        /// against those counts; the client's lists must be up to date when this is called.
        /// </summary>
        public void UpdateViewsOnLevelComplete()
        {
            numLeaderboardRecordsAllTime = omniLiveClient.leaderboardEntriesOnlineAll.Count;
            numLeaderboardRecordsMonth = omniLiveClient.leaderboardEntriesOnlineMonth.Count;
            numLeaderboardRecordsWeek = omniLiveClient.leaderboardEntriesOnlineWeek.Count;
            numLeaderboardRecordsLocal = omniLiveClient.leaderboardEntriesLocal.Count;

            UpdateOmniLiveLevelStatsView();
            UpdateOmniLiveHighscoresView();
        }

        // Updates the panel for player level stats
        public void UpdateOmniLiveLevelStatsView()
        {
            // Fills panel 0 with the run just played and panel 1 with the stored personal best for
            // the active view, or with the current run when the player has no flagged entry there.
            if (playerDataManager == null)
            {
                // Looked up again because Start may have run before a Player_DataManager existed;
                // if none is found, the GetLevelStats call below throws.
                playerDataManager = GameObject.FindObjectOfType<Player_DataManager>();
            }

            LevelStats lStats = playerDataManager.GetLevelStats();
            // Formats minutes, seconds and hundredths: runTime 83.456 gives "01:23:45".
            // TimeSpan.Minutes drops whole hours, so 3700 seconds shows as "01:40:00".
            TimeSpan time = TimeSpan.FromSeconds(lStats.runTime);
            string str = string.Format("{0:D2}:{1:D2}:{2:D2}", time.Minutes, time.Seconds, time.Milliseconds / 10);


            // Update Level Name
            string omniLiveLevelName = omniLiveClient.myLeaderboardLevelName.ToString() + " Stats";
            // Removes the first six characters of the enum name, so TO_SF_Overall becomes "Overall
            // Stats"; the six-character suffix keeps the string at least six characters long, so
            // Substring cannot throw.
            omniLiveLevelName = omniLiveLevelName.Substring(6);
            LevelNameStatsHeaderText.text = omniLiveLevelName;

            string mainLeaderboardLevelName = omniLiveClient.myLeaderboardLevelName.ToString() + " Leaderboard";
            mainLeaderboardLevelName = mainLeaderboardLevelName.Substring(6);
            LevelNameMainHeaderText.text = mainLeaderboardLevelName;


            // Current Play Stats
            omniLiveLevelStatsView[0].ScoreText.text = lStats.score.ToString();
            // Panel 0 always shows the current run, whatever the active view or found flags are.
            omniLiveLevelStatsView[0].TargetPointsText.text = lStats.positivePoints.ToString();
            omniLiveLevelStatsView[0].TimeBonusText.text = lStats.runTimeStarRankingPoints.ToString();
            omniLiveLevelStatsView[0].HitStreakBonusText.text = lStats.levelHitStreakBonus.ToString();
            omniLiveLevelStatsView[0].AccuracyBonusText.text = lStats.levelAccuracyPercentageBonus.ToString();
            omniLiveLevelStatsView[0].PenaltiesText.text = lStats.penalties.ToString();
            omniLiveLevelStatsView[0].CompletionTimeText.text = str;

            // Accuracy is positive hits over shots, truncated to an int: 7 hits in 9 shots gives
            // 77.7 and shows "77%". The zero test avoids 0 / 0 when no shots were taken, and a run
            // with no positive hits shows "0%" either way.
            if (lStats.positiveTargetsHit == 0)
            {
                omniLiveLevelStatsView[0].AccuracyText.text = "0%";
            }
            else
            {
                omniLiveLevelStatsView[0].AccuracyText.text = ((int)(((float)lStats.positiveTargetsHit / lStats.shotsTaken) * 100)).ToString() + "%";
            }

            // Update the UI panel for currently active leaderboard, if the player was found in its list
            if ((myActiveLeaderboardView == EActiveLeaderboardView.AllTime && bPlayerDataFoundInDBAllTime) || (myActiveLeaderboardView == EActiveLeaderboardView.Monthly && bPlayerDataFoundInDBMonth) || (myActiveLeaderboardView == EActiveLeaderboardView.Weekly && bPlayerDataFoundInDBWeek) || (myActiveLeaderboardView == EActiveLeaderboardView.Local && bPlayerDataFoundInDBLocal))
            {
                // Check for out of bounds - there is a sparse case where a pb exists in the db, but not in the 100 pb query
                switch (myActiveLeaderboardView)
                {
                    // Each case formats the stored completion time, then copies the score and stat
                    // fields from the entry at the stored index into panel 1; accuracy is shown as
                    // its integer part followed by a percent sign.
                    case EActiveLeaderboardView.AllTime:
                        // The all-time and local cases return early on an empty list; the monthly
                        // and weekly cases rely on the stored index being in range.
                        if (numLeaderboardRecordsAllTime == 0)
                        {
                            return;
                        }
                        // time and str are reused here; panel 0 already holds the current run's
                        // string, so overwriting them does not change it.
                        time = TimeSpan.FromSeconds(omniLiveClient.leaderboardEntriesOnlineAll[playerDataFoundInDBIndexAllTime].levelStats.timeCompleted);
                        str = string.Format("{0:D2}:{1:D2}:{2:D2}", time.Minutes, time.Seconds, time.Milliseconds / 10);

                        // Populate the stats panel with the Player's Personal Best - as found in the database
                        omniLiveLevelStatsView[1].ScoreText.text = omniLiveClient.leaderboardEntriesOnlineAll[playerDataFoundInDBIndexAllTime].score.ToString();
                        // Field mapping shared by all four cases: targetsScore, timeBonus,
                        // hitStreakBonus, accuracyBonus and penalties fill the matching panel
                        // texts.
                        omniLiveLevelStatsView[1].TargetPointsText.text = omniLiveClient.leaderboardEntriesOnlineAll[playerDataFoundInDBIndexAllTime].levelStats.targetsScore.ToString();
                        omniLiveLevelStatsView[1].TimeBonusText.text = omniLiveClient.leaderboardEntriesOnlineAll[playerDataFoundInDBIndexAllTime].levelStats.timeBonus.ToString();
                        omniLiveLevelStatsView[1].HitStreakBonusText.text = omniLiveClient.leaderboardEntriesOnlineAll[playerDataFoundInDBIndexAllTime].levelStats.hitStreakBonus.ToString();
                        omniLiveLevelStatsView[1].AccuracyBonusText.text = omniLiveClient.leaderboardEntriesOnlineAll[playerDataFoundInDBIndexAllTime].levelStats.accuracyBonus.ToString();
                        omniLiveLevelStatsView[1].PenaltiesText.text = omniLiveClient.leaderboardEntriesOnlineAll[playerDataFoundInDBIndexAllTime].levelStats.penalties.ToString();
                        omniLiveLevelStatsView[1].CompletionTimeText.text = str;
                        // The zero test uses the stored best's accuracy, not the current run's hits.
                        if (omniLiveClient.leaderboardEntriesOnlineAll[playerDataFoundInDBIndexAllTime].levelStats.accuracy == 0)
                        {
                            omniLiveLevelStatsView[1].AccuracyText.text = "0%";
                        }
                        else
                        {
                            // The cast truncates, so a stored accuracy of 83.9 shows as "83%".
                            omniLiveLevelStatsView[1].AccuracyText.text = ((int)(omniLiveClient.leaderboardEntriesOnlineAll[playerDataFoundInDBIndexAllTime].levelStats.accuracy)).ToString() + "%";
                        }
                        break;
                    case EActiveLeaderboardView.Monthly:
                        time = TimeSpan.FromSeconds(omniLiveClient.leaderboardEntriesOnlineMonth[playerDataFoundInDBIndexMonth].levelStats.timeCompleted);
                        str = string.Format("{0:D2}:{1:D2}:{2:D2}", time.Minutes, time.Seconds, time.Milliseconds / 10);

                        // Populate the stats panel with the Player's Personal Best - as found in the database
                        omniLiveLevelStatsView[1].ScoreText.text = omniLiveClient.leaderboardEntriesOnlineMonth[playerDataFoundInDBIndexMonth].score.ToString();
                        omniLiveLevelStatsView[1].TargetPointsText.text = omniLiveClient.leaderboardEntriesOnlineMonth[playerDataFoundInDBIndexMonth].levelStats.targetsScore.ToString();
                        omniLiveLevelStatsView[1].TimeBonusText.text = omniLiveClient.leaderboardEntriesOnlineMonth[playerDataFoundInDBIndexMonth].levelStats.timeBonus.ToString();
                        omniLiveLevelStatsView[1].HitStreakBonusText.text = omniLiveClient.leaderboardEntriesOnlineMonth[playerDataFoundInDBIndexMonth].levelStats.hitStreakBonus.ToString();
                        omniLiveLevelStatsView[1].AccuracyBonusText.text = omniLiveClient.leaderboardEntriesOnlineMonth[playerDataFoundInDBIndexMonth].levelStats.accuracyBonus.ToString();
                        omniLiveLevelStatsView[1].PenaltiesText.text = omniLiveClient.leaderboardEntriesOnlineMonth[playerDataFoundInDBIndexMonth].levelStats.penalties.ToString();
                        omniLiveLevelStatsView[1].CompletionTimeText.text = str;
                        // The monthly case applies the same zero test and truncation to the
                        // monthly entry's accuracy.
                        if (omniLiveClient.leaderboardEntriesOnlineMonth[playerDataFoundInDBIndexMonth].levelStats.accuracy == 0)
                        {
                            omniLiveLevelStatsView[1].AccuracyText.text = "0%";
                        }
                        else
                        {
                            omniLiveLevelStatsView[1].AccuracyText.text = ((int)(omniLiveClient.leaderboardEntriesOnlineMonth[playerDataFoundInDBIndexMonth].levelStats.accuracy)).ToString() + "%";
                        }

                        break;
                    case EActiveLeaderboardView.Weekly:
                        // Weekly uses the same steps as the other cases, reading the week list at
                        // playerDataFoundInDBIndexWeek.
                        time = TimeSpan.FromSeconds(omniLiveClient.leaderboardEntriesOnlineWeek[playerDataFoundInDBIndexWeek].levelStats.timeCompleted);
                        str = string.Format("{0:D2}:{1:D2}:{2:D2}", time.Minutes, time.Seconds, time.Milliseconds / 10);

                        // Populate the stats panel with the Player's Personal Best - as found in the database
                        omniLiveLevelStatsView[1].ScoreText.text = omniLiveClient.leaderboardEntriesOnlineWeek[playerDataFoundInDBIndexWeek].score.ToString();
                        omniLiveLevelStatsView[1].TargetPointsText.text = omniLiveClient.leaderboardEntriesOnlineWeek[playerDataFoundInDBIndexWeek].levelStats.targetsScore.ToString();
                        omniLiveLevelStatsView[1].TimeBonusText.text = omniLiveClient.leaderboardEntriesOnlineWeek[playerDataFoundInDBIndexWeek].levelStats.timeBonus.ToString();
                        omniLiveLevelStatsView[1].HitStreakBonusText.text = omniLiveClient.leaderboardEntriesOnlineWeek[playerDataFoundInDBIndexWeek].levelStats.hitStreakBonus.ToString();
                        omniLiveLevelStatsView[1].AccuracyBonusText.text = omniLiveClient.leaderboardEntriesOnlineWeek[playerDataFoundInDBIndexWeek].levelStats.accuracyBonus.ToString();
                        omniLiveLevelStatsView[1].PenaltiesText.text = omniLiveClient.leaderboardEntriesOnlineWeek[playerDataFoundInDBIndexWeek].levelStats.penalties.ToString();
                        omniLiveLevelStatsView[1].CompletionTimeText.text = str;
                        if (omniLiveClient.leaderboardEntriesOnlineWeek[playerDataFoundInDBIndexWeek].levelStats.accuracy == 0)
                        {
                            omniLiveLevelStatsView[1].AccuracyText.text = "0%";
                        }
                        else
                        {
                            omniLiveLevelStatsView[1].AccuracyText.text = ((int)(omniLiveClient.leaderboardEntriesOnlineWeek[playerDataFoundInDBIndexWeek].levelStats.accuracy)).ToString() + "%";
                        }

                        break;
                    case EActiveLeaderboardView.Local:
                        // The return happens before any panel 1 write, so with an empty local list
                        // panel 1 keeps whatever it showed before.
                        if (numLeaderboardRecordsLocal == 0)
                        {
                            return;
                        }
                        time = TimeSpan.FromSeconds(omniLiveClient.leaderboardEntriesLocal[playerDataFoundInDBIndexLocal].levelStats.timeCompleted);
                        str = string.Format("{0:D2}:{1:D2}:{2:D2}", time.Minutes, time.Seconds, time.Milliseconds / 10);

                        // Populate the stats panel with the Player's Personal Best - as found in the database
                        omniLiveLevelStatsView[1].ScoreText.text = omniLiveClient.leaderboardEntriesLocal[playerDataFoundInDBIndexLocal].score.ToString();
                        omniLiveLevelStatsView[1].TargetPointsText.text = omniLiveClient.leaderboardEntriesLocal[playerDataFoundInDBIndexLocal].levelStats.targetsScore.ToString();
                        omniLiveLevelStatsView[1].TimeBonusText.text = omniLiveClient.leaderboardEntriesLocal[playerDataFoundInDBIndexLocal].levelStats.timeBonus.ToString();
                        omniLiveLevelStatsView[1].HitStreakBonusText.text = omniLiveClient.leaderboardEntriesLocal[playerDataFoundInDBIndexLocal].levelStats.hitStreakBonus.ToString();
                        omniLiveLevelStatsView[1].AccuracyBonusText.text = omniLiveClient.leaderboardEntriesLocal[playerDataFoundInDBIndexLocal].levelStats.accuracyBonus.ToString();
                        omniLiveLevelStatsView[1].PenaltiesText.text = omniLiveClient.leaderboardEntriesLocal[playerDataFoundInDBIndexLocal].levelStats.penalties.ToString();
                        omniLiveLevelStatsView[1].CompletionTimeText.text = str;
                        if (omniLiveClient.leaderboardEntriesLocal[playerDataFoundInDBIndexLocal].levelStats.accuracy == 0)
                        {
                            omniLiveLevelStatsView[1].AccuracyText.text = "0%";
                        }
                        else
                        {
                            omniLiveLevelStatsView[1].AccuracyText.text = ((int)(omniLiveClient.leaderboardEntriesLocal[playerDataFoundInDBIndexLocal].levelStats.accuracy)).ToString() + "%";
                        }

                        break;
                    default:
                        break;
                }

            }
            else
            {
                // Fallback when no stored entry is flagged for the active view: panel 1 mirrors
                // panel 0, reusing the current run's time string computed at the top.
                omniLiveLevelStatsView[1].ScoreText.text = lStats.score.ToString();
                omniLiveLevelStatsView[1].TargetPointsText.text = lStats.positivePoints.ToString();
                omniLiveLevelStatsView[1].TimeBonusText.text = lStats.runTimeStarRankingPoints.ToString();
                omniLiveLevelStatsView[1].HitStreakBonusText.text = lStats.levelHitStreakBonus.ToString();
                omniLiveLevelStatsView[1].AccuracyBonusText.text = lStats.levelAccuracyPercentageBonus.ToString();
                omniLiveLevelStatsView[1].PenaltiesText.text = lStats.penalties.ToString();
                omniLiveLevelStatsView[1].CompletionTimeText.text = str;
                // Same hits-over-shots formula and zero test as panel 0.
                if (lStats.positiveTargetsHit == 0)
                {
                    omniLiveLevelStatsView[1].AccuracyText.text = "0%";
                }
                else
                {
                    omniLiveLevelStatsView[1].AccuracyText.text = ((int)(((float)lStats.positiveTargetsHit / lStats.shotsTaken) * 100)).ToString() + "%";
                }


            }
        }

        /// <summary>
        /// Shows one of two panels under the notification root: a new-high-score panel with the
        /// current score, or a panel comparing the stored best with the current score. personalBest
        /// is read only in the second case.
        /// </summary>
        public void ShowPersonalBestNotification(LeaderboardData currentData, LeaderboardData personalBest, bool newHighScore)
        {
            if (newHighScore)
            {
                personalBestNotification.TopScoreNotification.SetActive(true);
                personalBestNotification.NewTopScorePanel.SetActive(true);
                personalBestNotification.OldTopScorePanel.SetActive(false);
                // Only the current score is shown here; the new-score panel has no field for the
                // previous best.
                personalBestNotification.NewHighScoreTextScore.text = currentData.score.ToString();

                // Timeout Notification, replacing the timeout of an earlier notification
                CancelInvoke("HidePersonalBestNotification");
                // Invoke finds the hide method by its name string, so renaming
                // HidePersonalBestNotification would leave the notification up with no compile
                // error; the CancelInvoke just before makes each new notification stay a full 10
                // seconds.
                Invoke("HidePersonalBestNotification", 10.0f);
            }

            // A separate test rather than an else; newHighScore cannot change between the two
            // checks, so exactly one of the blocks runs.
            if (!newHighScore)
            {
                personalBestNotification.TopScoreNotification.SetActive(true);
                personalBestNotification.NewTopScorePanel.SetActive(false);
                personalBestNotification.OldTopScorePanel.SetActive(true);
                // The texts are built with fixed labels, so both panels need their Text fields
                // assigned in the editor.
                personalBestNotification.PersonalBestText.text = "Personal Best: " + personalBest.score.ToString();
                personalBestNotification.CurrentScoreText.text = "Current Score: " + currentData.score.ToString();

                // Timeout Notification, replacing the timeout of an earlier notification
                CancelInvoke("HidePersonalBestNotification");
                Invoke("HidePersonalBestNotification", 10.0f);
            }
        }

        /// <summary>
        /// Hides only the root; the child panel states set by ShowPersonalBestNotification stay as
        /// they are and are set again on the next show.
        /// </summary>
        public void HidePersonalBestNotification()
        {
            personalBestNotification.TopScoreNotification.SetActive(false);
        }

        /// <summary>
        /// Stores the player's row index for one view. The value is later used both as a list index
        /// and to choose a page, so it must fall within the matching list whenever that view's
        /// found flag is true; any other view value is ignored.
        /// </summary>
        public void SetPlayerDataFoundInDBIndex(int index, EActiveLeaderboardView leaderboardView)
        {
            switch (leaderboardView)
            {
                case EActiveLeaderboardView.AllTime:
                    playerDataFoundInDBIndexAllTime = index;
                    break;
                case EActiveLeaderboardView.Monthly:
                    playerDataFoundInDBIndexMonth = index;
                    break;
                case EActiveLeaderboardView.Weekly:
                    playerDataFoundInDBIndexWeek = index;
                    break;
                case EActiveLeaderboardView.Local:
                    playerDataFoundInDBIndexLocal = index;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Only stored here; ViewDisplayCurrentUserMostRecentEntry reads it on its next call.
        /// </summary>
        public void SetMostRecentTimeStampIndex(int index)
        {
            playerDataMostRecentTimeStampIndex = index;
        }

        /// <summary>
        /// Same effect as ViewDisplayTopScores, so on the per-view path it also writes nothing
        /// while bButtonsActive is false.
        /// </summary>
        public void UpdateOmniLiveHighscoresView()
        {
            // Display top scores
            ViewDisplayTopScores();
        }

        /// <summary>
        /// Records the view and recolors the four buttons: the chosen one green, the others grey,
        /// all with white text. Rows, counts and paginationIndex are left unchanged, so callers
        /// redraw afterwards, as ViewDisplayLocalOnly does with ViewDisplayTopScores.
        /// </summary>
        public void UpdateActiveLeaderboardView(EActiveLeaderboardView activeLeaderboardView)
        {
            myActiveLeaderboardView = activeLeaderboardView;

            switch (myActiveLeaderboardView)
            {
                case EActiveLeaderboardView.AllTime:

                    // Update button colors
                    var leaderboardButtonAllTimeImage = leaderboardButtonAllTime.GetComponent<Image>();
                    // GetComponentInChildren also checks the button's own GameObject before its
                    // children, so the Text may sit on the button itself.
                    var leaderboardButtonAllTimeText = leaderboardButtonAllTime.GetComponentInChildren<Text>();
                    leaderboardButtonAllTimeImage.color = Color.green;
                    leaderboardButtonAllTimeText.color = Color.white;

                    // The other three buttons are greyed in a loop; the same pattern repeats for
                    // each view with its own button left out.
                    GameObject[] buttons = { leaderboardButtonMonth, leaderboardButtonWeek, leaderboardButtonLocal };
                    foreach (var item in buttons)
                    {
                        var leaderboardButtonImage = item.GetComponent<Image>();
                        var leaderboardButtonText = item.GetComponentInChildren<Text>();
                        // Color32 takes bytes from 0 to 255, so 81 is about 32% grey and 255 is
                        // full opacity. Switching away from Local after ViewDisplayLocalOnly
                        // therefore restores opacity and white text, but the disabled colliders
                        // and the "Not Available" labels stay.
                        leaderboardButtonImage.color = new Color32(81, 81, 81, 255);
                        leaderboardButtonText.color = Color.white;

                    }


                    break;
                case EActiveLeaderboardView.Monthly:

                    // Update button colors
                    var leaderboardButtonMonthImage = leaderboardButtonMonth.GetComponent<Image>();
                    var leaderboardButtonMonthText = leaderboardButtonMonth.GetComponentInChildren<Text>();
                    leaderboardButtonMonthImage.color = Color.green;
                    leaderboardButtonMonthText.color = Color.white;

                    // The monthly case highlights the month button and greys the all-time, week
                    // and local buttons.
                    GameObject[] monthButtons = { leaderboardButtonAllTime, leaderboardButtonWeek, leaderboardButtonLocal };
                    foreach (var item in monthButtons)
                    {
                        var leaderboardButtonImage = item.GetComponent<Image>();
                        var leaderboardButtonText = item.GetComponentInChildren<Text>();
                        leaderboardButtonImage.color = new Color32(81, 81, 81, 255);
                        leaderboardButtonText.color = Color.white;

                    }
                    break;
                case EActiveLeaderboardView.Weekly:

                    // Update button colors
                    var leaderboardButtonWeekImage = leaderboardButtonWeek.GetComponent<Image>();
                    var leaderboardButtonWeekText = leaderboardButtonWeek.GetComponentInChildren<Text>();
                    leaderboardButtonWeekImage.color = Color.green;
                    leaderboardButtonWeekText.color = Color.white;

                    GameObject[] weekButtons = { leaderboardButtonAllTime, leaderboardButtonMonth, leaderboardButtonLocal };
                    foreach (var item in weekButtons)
                    {
                        var leaderboardButtonImage = item.GetComponent<Image>();
                        var leaderboardButtonText = item.GetComponentInChildren<Text>();
                        leaderboardButtonImage.color = new Color32(81, 81, 81, 255);
                        leaderboardButtonText.color = Color.white;

                    }
                    break;
                case EActiveLeaderboardView.Local:
                    // Update button colors
                    var leaderboardButtonLocalImage = leaderboardButtonLocal.GetComponent<Image>();
                    var leaderboardButtonLocalText = leaderboardButtonLocal.GetComponentInChildren<Text>();
                    leaderboardButtonLocalImage.color = Color.green;
                    leaderboardButtonLocalText.color = Color.white;

                    // The local case greys the same three buttons that ViewDisplayLocalOnly later
                    // disables.
                    GameObject[] localButtons = { leaderboardButtonAllTime, leaderboardButtonMonth, leaderboardButtonWeek };
                    foreach (var item in localButtons)
                    {
                        var leaderboardButtonImage = item.GetComponent<Image>();
                        var leaderboardButtonText = item.GetComponentInChildren<Text>();
                        leaderboardButtonImage.color = new Color32(81, 81, 81, 255);
                        leaderboardButtonText.color = Color.white;

                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Accessors for the per-view found flags; the setters only store the value and redraw
        /// nothing, so UpdateOmniLiveLevelStatsView must run afterwards for panel 1 to reflect
        /// them.
        /// </summary>
        public bool GetbPlayerDataFoundInDBAllTime()
        {
            return bPlayerDataFoundInDBAllTime;
        }
        public void SetbPlayerDataFoundInDBAllTime(bool val)
        {
            bPlayerDataFoundInDBAllTime = val;
        }

        public bool GetbPlayerDataFoundInDBMonth()
        {
            return bPlayerDataFoundInDBMonth;
        }
        public void SetbPlayerDataFoundInDBMonth(bool val)
        {
            bPlayerDataFoundInDBMonth = val;
        }

        public bool GetbPlayerDataFoundInDBWeek()
        {
            return bPlayerDataFoundInDBWeek;
        }
        public void SetbPlayerDataFoundInDBWeek(bool val)
        {
            bPlayerDataFoundInDBWeek = val;
        }

        public bool GetbPlayerDataFoundInDBLocal()
        {
            return bPlayerDataFoundInDBLocal;
        }
        public void SetbPlayerDataFoundInDBLocal(bool val)
        {
            bPlayerDataFoundInDBLocal = val;
        }

        /// <summary>
        /// Unity calls this every frame, so the timer keeps counting even while the panel is idle.
        /// </summary>
        public void Update()
        {
            deltaTime += Time.deltaTime;
            // With UIButtonRefreshDelay at -1 this test passes on every frame, since deltaTime is
            // always 0 or more.
            if (deltaTime > UIButtonRefreshDelay)
            {
                // The flag is only ever set true here; within this class nothing sets it false.
                bButtonsActive = true;
            }
        }
    }

}//namespace
