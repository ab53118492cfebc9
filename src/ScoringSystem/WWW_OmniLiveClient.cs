using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine.Networking;
using OmniAPI;
using UnityEngine.UI;

namespace ScoringSystem
{
    /// <summary>
    /// Class that posts level data to OmniLive Cloud DB. It assumes we're pulling the data in order: username -> password -> leaderboard database ids -> leaderboard info
    /// </summary>
    public class WWW_OmniLiveClient : MonoBehaviour
    {
        // OK RESPONSE STRINGS
        private const string OK_TEXT = "OK";

        public enum LeaderboardLevelName
        {
            // These names must match the cloud DB names
            TO_SF_Overall         = 0,
            TO_SF_Tutorial        = 1,
            TO_SF_Foundation      = 2,
            TO_SF_Bastion         = 3,
            TO_SF_Sidewinder      = 4,
            TO_SF_Descent         = 5,
            TO_SF_Inferno         = 6,
            TO_SF_Skywalk         = 7,
            TO_SF_CodeRed         = 8,
            TO_SF_Vertigo         = 9,
            TO_SF_Evasion         = 10
        }

        // This is the entropy used to decrypt from the database
        private const string Entropy = "ENTROPY_PLACEHOLDER";

        public LeaderboardLevelName myLeaderboardLevelName;
        // Base address of the OmniLive leaderboard server that every leaderboard URL is built on
        public string omniLiveServerAddress = "https://leaderboards.example";
        private string username;
        private string usernameWebResponse;
        private string encryptedPasswordWebResponse;
        private string unencryptedPassword;
        private string encryptedPassword;
        private string usernameAndPassword;

        private Main_GameController mainGameController;
        private Player_DataManager playerDataManager;

        private bool bPosted;

        // This is used to determine which level needs to be displayed, and this is the sequentialID stored in LeaderboardLevelName
        private string currentLevelDatabaseID;
        /// <summary>
        /// Must match the version stored in saved entries; entries with another version are
        /// discarded on load.
        /// </summary>
        private int currentVersion = 1;

        public List<LeaderboardData> leaderboardEntriesOnlineAll;
        public List<LeaderboardData> leaderboardEntriesOnlineMonth;
        public List<LeaderboardData> leaderboardEntriesOnlineWeek;
        public List<LeaderboardData> leaderboardEntriesLocal;

        private WWW_OmniLiveLeaderboard omniLiveLeaderboard;

        [SerializeField]
        private bool bUseLocalLeaderboard = false;

        /// <summary>
        /// Upper bound on entries kept in each list after sorting.
        /// </summary>
        static int MAX_DISPLAY_NUM = 999;

        public void OnEnable()
        {
            // A local board chosen in the Inspector is kept; otherwise it is chosen by whether a
            // host name resolves.
            if (!bUseLocalLeaderboard)
            {
                bUseLocalLeaderboard = !HasConnection();
                Debug.Log("Using local leaderboards (Connection): " + bUseLocalLeaderboard);
            }
        }

        // Start is called before the first frame update
        void Start()
        {
            mainGameController = FindObjectOfType<Main_GameController>();
            playerDataManager = FindObjectOfType<Player_DataManager>();
            omniLiveLeaderboard = GetComponent<WWW_OmniLiveLeaderboard>();

            // Get all of the leaderboard data that already exists
            SyncLeaderboardData(false);
        }

        // Posts data at the end of a level
        public void PostLevelData()
        {
            // Connectivity is checked again at the end of a level, since it may have changed since
            // OnEnable.
            bUseLocalLeaderboard = !HasConnection();
            Debug.Log("Using local leaderboards (ConnectionCheck2): " + bUseLocalLeaderboard);

            SyncLeaderboardData(true);
        }

        public void SyncLeaderboardData(bool bIsPosting)
        {
            StartCoroutine(GetUserName(bIsPosting));
        }

        IEnumerator GetUserName(bool bIsPosting)
        {
            string url = "http://localhost:8085/username";
            WWW www = new WWW(url);

            while (!www.isDone)
            {
                yield return null;
            }

            usernameWebResponse = www.text;

            // With the helper service unreachable the name falls back to "Player 1" and only the
            // local board is used.
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError(www.error);

                username = "Player 1";
                bUseLocalLeaderboard = true;
                if (bIsPosting)
                {
                    SerializeLocalHighScoresData();
                    omniLiveLeaderboard.ViewDisplayLocalOnly();
                }
                else
                {
                    DeserializeLocalHighScoresData();
                    omniLiveLeaderboard.ViewDisplayLocalOnly();
                }
            }
            else
            {
                // The helper answers with a JSON object whose "Data" field holds the value.
                JObject jsonData = JObject.Parse(usernameWebResponse);
                username = jsonData["Data"].ToString();
                Debug.Log("name: " + username);

                if (bUseLocalLeaderboard)
                {
                    Debug.Log("Posting to local leaderboard.");
                    if (bIsPosting)
                    {
                        SerializeLocalHighScoresData();
                        omniLiveLeaderboard.ViewDisplayLocalOnly();
                    }
                    else
                    {
                        DeserializeLocalHighScoresData();
                        omniLiveLeaderboard.ViewDisplayLocalOnly();

                        // This is the intro scene
                        if(myLeaderboardLevelName == LeaderboardLevelName.TO_SF_Overall)
                        {
                            gameObject.SetActive(false);
                        }
                    }
                }
                else
                {
                    StartCoroutine(GetPassword(bIsPosting));
                }
            }
        }

        IEnumerator GetPassword(bool bIsPosting)
        {
            string url = "http://localhost:8085/userpassword";
            WWW www = new WWW(url);

            while (!www.isDone)
            {
                yield return null;
            }

            encryptedPasswordWebResponse = www.text;

            if (!string.IsNullOrEmpty(www.error))
            {
                // An error text mentioning "local" switches to the local board; any other error
                // keeps the online path with whatever credentials exist.
                if (www.error.Contains("local"))
                {
                    bUseLocalLeaderboard = true;
                }

                if (bIsPosting)
                {
                    if (!bUseLocalLeaderboard)
                    {
                        StartCoroutine(TryPostTestLeaderboard(bIsPosting));
                        SerializeLocalHighScoresData();
                    }
                    else
                    {
                        SerializeLocalHighScoresData();
                        omniLiveLeaderboard.ViewDisplayLocalOnly();
                    }
                }
                else
                {
                    if (!bUseLocalLeaderboard)
                    {
                        StartCoroutine(GetLeaderboardIndices(bIsPosting));
                        DeserializeLocalHighScoresData();
                    }
                    else
                    {
                        DeserializeLocalHighScoresData();
                        omniLiveLeaderboard.ViewDisplayLocalOnly();

                        // This is the intro scene
                        if (myLeaderboardLevelName == LeaderboardLevelName.TO_SF_Overall)
                        {
                            gameObject.SetActive(false);
                        }
                    }
                }
            }
            else
            {
                JObject jsonData = JObject.Parse(encryptedPasswordWebResponse);
                encryptedPassword = jsonData["Data"].ToString();

                // Attempt to decrypt the password from OmniLive cloud DB
                try
                {
                    string description;
                    // Decryption uses the fixed Entropy value; a failure only logs, leaving
                    // unencryptedPassword as it was.
                    unencryptedPassword = DPAPI.Decrypt(encryptedPassword, Entropy, out description);
                }
                catch (Exception ex)
                {
                    Debug.LogError(ex.Message);
                }

                // Post to local leaderboard because the player is not recognized
                if (string.IsNullOrEmpty(unencryptedPassword))
                {
                    bUseLocalLeaderboard = true;
                }
                else
                {
                    bUseLocalLeaderboard = false;
                }

                // Turn our credentials into a Base64String for http header authorization
                if (username != null && unencryptedPassword != null)
                {
                    usernameAndPassword = Convert.ToBase64String(Encoding.ASCII.GetBytes(username + ":" + unencryptedPassword));
                }

                if (bIsPosting)
                {
                    if (!bUseLocalLeaderboard)
                    {
                        // The online post and the local save both run, so the device keeps a copy
                        // of every run.
                        StartCoroutine(TryPostTestLeaderboard(bIsPosting));
                        SerializeLocalHighScoresData();
                    }
                    else
                    {
                        SerializeLocalHighScoresData();
                        omniLiveLeaderboard.ViewDisplayLocalOnly();
                    }
                }
                else
                {
                    if (!bUseLocalLeaderboard)
                    {
                        // Local data is loaded right away while the online lists load in the
                        // background.
                        StartCoroutine(GetLeaderboardIndices(bIsPosting));
                        DeserializeLocalHighScoresData();
                    }
                    else
                    {
                        DeserializeLocalHighScoresData();
                        omniLiveLeaderboard.ViewDisplayLocalOnly();
                    }
                }
            }
        }

        IEnumerator TryPostTestLeaderboard(bool bIsPosting)
        {
            // DATA WE GENERATE TO UPLOAD TO THE CLOUD DB
            LeaderboardData leaderboardData = new LeaderboardData();
            leaderboardData.levelStats = new LeaderboardLevelStats();

            // Grab player stats
            LevelStats currentLevelStats = playerDataManager.GetLevelStats();

            // This is empty or null unless GetLeaderboardIndices has already found the level's id.
            leaderboardData.leaderboardId = currentLevelDatabaseID;
            leaderboardData.username      = username;
            leaderboardData.version       = currentVersion;
            leaderboardData.score         = (int)currentLevelStats.score;
            // Compact UTC timestamp, e.g. 20240102T030405Z, with no separators.
            leaderboardData.created       = DateTime.UtcNow.ToString("yyyyMMddTHHmmssZ");

            // We grab the steps from the main game controller
            leaderboardData.levelStats.stepCount        = mainGameController.GetCurrentLevelStepCounter();

            // The rest of the player stats have to be recomputed because of how they're stored in PlayerPrefs
            leaderboardData.levelStats.targetsScore     = currentLevelStats.positivePoints;
            leaderboardData.levelStats.timeBonus        = currentLevelStats.runTimeStarRankingPoints;
            leaderboardData.levelStats.hitStreakBonus   = currentLevelStats.levelHitStreakBonus;
            leaderboardData.levelStats.accuracyBonus    = currentLevelStats.levelAccuracyPercentageBonus;
            leaderboardData.levelStats.penalties        = currentLevelStats.penalties;
            leaderboardData.levelStats.timeCompleted    = currentLevelStats.runTime;
            if (currentLevelStats.positiveTargetsHit == 0)
            {
                // Potential divide by 0
                leaderboardData.levelStats.accuracy     = 0;
            }
            else
            {
                // Cast to double before dividing so the ratio isn't truncated by integer division;
                // 15 of 20 gives 75.
                leaderboardData.levelStats.accuracy     = ((double)currentLevelStats.positiveTargetsHit / currentLevelStats.shotsTaken) * 100;
            }

            // Get our JSON data from our LeaderboardData class
            string json = JsonConvert.SerializeObject(leaderboardData);
            // JsonConvert without formatting writes no line breaks; this only matters if the
            // settings are changed to indented output.
            json = json.Replace("\r\n", string.Empty);

            Debug.Log(json);

            string url = omniLiveServerAddress + "/api/level";

            byte[] body = Encoding.UTF8.GetBytes(json);

            Dictionary<string, string> headers = new Dictionary<string, string>();
            // Basic credentials built in GetPassword; if that step never set them the header
            // carries only "Basic ".
            headers["Authorization"] = "Basic " + usernameAndPassword;
            headers.Add("Content-Type", "application/json");

            WWW www = new WWW(url, body, headers);

            while (!www.isDone)
            {
                yield return null;
            }

            // We got an error
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError(www.error);
                // On any error the post is retried every five seconds with no limit until one
                // succeeds.
                yield return new WaitForSeconds(5);
                StartCoroutine(TryPostTestLeaderboard(bIsPosting));
            }
        }

        IEnumerator GetLeaderboardIndices(bool bIsPosting)
        {
            string url = omniLiveServerAddress + "/api/leaderboard";

            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers["Authorization"] = "Basic " + usernameAndPassword;

            WWW www = new WWW(url, null, headers);

            while (!www.isDone)
            {
                yield return null;
            }

            if (string.IsNullOrEmpty(www.text))
            {
                Debug.Log("Failed to get leaderboard indices -- Internet connection?");
                yield return 0;
            }
            else
            {
                yield return 0;

                string leaderboardIndicesResponse = string.Copy(www.text);

                // Cleanup the JSON response
                leaderboardIndicesResponse = leaderboardIndicesResponse.Replace("\n", string.Empty);
                leaderboardIndicesResponse = leaderboardIndicesResponse.Replace("\r", string.Empty);
                // The raw response is a bare JSON array, so it is wrapped under a "Levels" key to
                // give JObject.Parse an object.
                leaderboardIndicesResponse = "{\"Levels\":" + leaderboardIndicesResponse + "}";

                JObject jsonData = JObject.Parse(leaderboardIndicesResponse);
                JArray levelIndicesArray = (JArray)jsonData["Levels"];

                string currentLevelName = myLeaderboardLevelName.ToString();

                // Reset before the search so that a level with no matching entry leaves an empty
                // id, not one from an earlier sync.
                currentLevelDatabaseID = string.Empty;
                foreach (var level in levelIndicesArray)
                {
                    // The match is against the enum member's name, so each LeaderboardLevelName
                    // member must be spelled exactly as the level name stored online.
                    if (level["level"].ToString() == currentLevelName)
                    {
                        currentLevelDatabaseID = level["id"].ToString();
                        break;
                    }

                    // Yields once per entry that doesn't match, spreading a long list over several
                    // frames.
                    yield return 0;
                }

                // Set all of the leaderboards
                StartCoroutine(GetLeaderboardEntriesOnlineAll(bIsPosting, currentLevelDatabaseID));
                StartCoroutine(GetLeaderboardEntriesOnlineMonth(bIsPosting, currentLevelDatabaseID));
                StartCoroutine(GetLeaderboardEntriesOnlineWeek(bIsPosting, currentLevelDatabaseID));
            }
        }

        IEnumerator GetLeaderboardEntriesOnlineAll(bool bIsPosting, string leaderboardId)
        {
            // Dont show leaderboards for the tutorial or level select scene, as those are just for displaying boards
            if (myLeaderboardLevelName == LeaderboardLevelName.TO_SF_Overall || myLeaderboardLevelName == LeaderboardLevelName.TO_SF_Tutorial)
            {
                yield break;
            }

            string url = omniLiveServerAddress + "/leaderboard/" + leaderboardId + "/version/" + currentVersion + "/rank";

            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers["Authorization"] = "Basic " + usernameAndPassword;

            WWW www = new WWW(url, null, headers);

            while (!www.isDone)
            {
                yield return null;
            }

            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError(www.error);
            }
            else
            {
                // This flag is shared by the all-time, monthly and weekly coroutines and is
                // cleared once a list has been sorted.
                if (bPosted)
                {
                    yield return 0;
                }
                bPosted = true;

                string leaderboardEntriesResponse = string.Copy(www.text);

                // Clean up the JSON received
                leaderboardEntriesResponse = leaderboardEntriesResponse.Replace("\n", string.Empty);
                leaderboardEntriesResponse = leaderboardEntriesResponse.Replace("\r", string.Empty);
                // The body is a bare array; wrapping it under "Leaderboards" lets it parse as a
                // JObject. For example, [{"score":5}] becomes {"Leaderboards":[{"score":5}]}.
                leaderboardEntriesResponse = "{\"Leaderboards\":" + leaderboardEntriesResponse + "}";

                JObject jsonData = JObject.Parse(leaderboardEntriesResponse);
                JArray leaderboardDataArray = (JArray)jsonData["Leaderboards"];

                int numLevels = leaderboardDataArray.Count;

                Debug.Log("numLevels: " + numLevels + ", LevelId: " + currentLevelDatabaseID);

                if (leaderboardEntriesOnlineAll != null)
                {
                    leaderboardEntriesOnlineAll.Clear();
                }

                leaderboardEntriesOnlineAll = new List<LeaderboardData>();

                foreach (var leaderboardEntry in leaderboardDataArray)
                {
                    // Leaderboard entry level ID matches this current level ID
                    string leaderboardEntryLevelID = leaderboardEntry["leaderboardId"].ToString();
                    // This is kind of inefficient we should service the foreach loop completely and break out when we have found our leaderboardId's levels
                    if (leaderboardEntryLevelID == currentLevelDatabaseID)
                    {
                        // Check if data player data has been found to prevent false negatives on display
                        if (leaderboardEntry["username"].ToString() == username && !omniLiveLeaderboard.GetbPlayerDataFoundInDBAllTime())
                        {
                            omniLiveLeaderboard.SetbPlayerDataFoundInDBAllTime(true);
                        }

                        LeaderboardData newLeaderboardDataEntry = JsonConvert.DeserializeObject<LeaderboardData>(leaderboardEntry.ToString());
                        leaderboardEntriesOnlineAll.Add(newLeaderboardDataEntry);

                        // We add all of the level ids to this list so we can reference the leaderboardId for each level
                        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex == 0)
                        {
                            // Connection to DB sync with menu scene
                            WWW_OverallLeaderboard.OverallLeaderboardListAll.Add(newLeaderboardDataEntry);
                            WWW_OverallLeaderboard.NumberOfLevelsLoaded++;
                        }
                    }

                    yield return 0;
                }

                // Sort this list by LeaderboardData.score then by timeCompleted then accuracy then stepCounter
                leaderboardEntriesOnlineAll = leaderboardEntriesOnlineAll.OrderByDescending(x => x.score)
                                                                         .ThenBy(x => x.levelStats.timeCompleted)
                                                                         .ThenByDescending(x => x.levelStats.accuracy)
                                                                         .ThenBy(x => x.levelStats.stepCount).ToList();

                bPosted = false;

                // Initialize the Omni Live leaderboard after we have all of the local and online data
                if (!omniLiveLeaderboard.IsInitialized())
                {
                    // This assumes local leaderboard is synced with online leaderboard
                    omniLiveLeaderboard.Initialize();
                }
            }
        }

        IEnumerator GetLeaderboardEntriesOnlineMonth(bool bIsPosting, string leaderboardId)
        {
            // Dont show leaderboards for the tutorial or level select scene, as those are just for displaying boards
            if (myLeaderboardLevelName == LeaderboardLevelName.TO_SF_Overall || myLeaderboardLevelName == LeaderboardLevelName.TO_SF_Tutorial)
            {
                yield break;
            }

            string url = omniLiveServerAddress + "/leaderboard/" + leaderboardId + "/version/" + currentVersion + "/rank/month";

            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers["Authorization"] = "Basic " + usernameAndPassword;

            WWW www = new WWW(url, null, headers);

            while (!www.isDone)
            {
                yield return null;
            }

            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError(www.error);
            }
            else
            {
                if (bPosted)
                {
                    yield return 0;
                }
                bPosted = true;

                string leaderboardEntriesResponse = string.Copy(www.text);

                // Clean up the JSON received
                leaderboardEntriesResponse = leaderboardEntriesResponse.Replace("\n", string.Empty);
                leaderboardEntriesResponse = leaderboardEntriesResponse.Replace("\r", string.Empty);
                leaderboardEntriesResponse = "{\"Leaderboards\":" + leaderboardEntriesResponse + "}";

                JObject jsonData = JObject.Parse(leaderboardEntriesResponse);
                JArray leaderboardDataArray = (JArray)jsonData["Leaderboards"];

                int numLevels = leaderboardDataArray.Count;

                Debug.Log("numLevels: " + numLevels + ", LevelId: " + currentLevelDatabaseID);

                if (leaderboardEntriesOnlineMonth != null)
                {
                    leaderboardEntriesOnlineMonth.Clear();
                }

                leaderboardEntriesOnlineMonth = new List<LeaderboardData>();

                foreach (var leaderboardEntry in leaderboardDataArray)
                {
                    // Leaderboard entry level ID matches this current level ID
                    string leaderboardEntryLevelID = leaderboardEntry["leaderboardId"].ToString();
                    // This is kind of inefficient we should service the foreach loop completely and break out when we have found our leaderboardId's levels
                    if (leaderboardEntryLevelID == currentLevelDatabaseID)
                    {
                        // Check if data player data has been found to prevent false negatives on display
                        if (leaderboardEntry["username"].ToString() == username && !omniLiveLeaderboard.GetbPlayerDataFoundInDBMonth())
                        {
                            omniLiveLeaderboard.SetbPlayerDataFoundInDBMonth(true);
                        }

                        LeaderboardData newLeaderboardDataEntry = JsonConvert.DeserializeObject<LeaderboardData>(leaderboardEntry.ToString());

                        leaderboardEntriesOnlineMonth.Add(newLeaderboardDataEntry);
                    }

                    yield return 0;
                }

                // Sort this list by LeaderboardData.score then by timeCompleted then accuracy then stepCounter
                leaderboardEntriesOnlineMonth = leaderboardEntriesOnlineMonth.OrderByDescending(x => x.score)
                                                                             .ThenBy(x => x.levelStats.timeCompleted)
                                                                             .ThenByDescending(x => x.levelStats.accuracy)
                                                                             .ThenBy(x => x.levelStats.stepCount).ToList();

                bPosted = false;

                // Initialize the Omni Live leaderboard after we have all of the local and online data
                if (!omniLiveLeaderboard.IsInitialized())
                {
                    // This assumes local leaderboard is synced with online leaderboard
                    omniLiveLeaderboard.Initialize();
                }
            }
        }

        IEnumerator GetLeaderboardEntriesOnlineWeek(bool bIsPosting, string leaderboardId)
        {
            // Dont show leaderboards for the tutorial or level select scene, as those are just for displaying boards
            if (myLeaderboardLevelName == LeaderboardLevelName.TO_SF_Overall || myLeaderboardLevelName == LeaderboardLevelName.TO_SF_Tutorial)
            {
                yield break;
            }

            string url = omniLiveServerAddress + "/leaderboard/" + leaderboardId + "/version/" + currentVersion + "/rank/week";

            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers["Authorization"] = "Basic " + usernameAndPassword;

            WWW www = new WWW(url, null, headers);

            while (!www.isDone)
            {
                yield return null;
            }

            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError(www.error);
            }
            else
            {
                if (bPosted)
                {
                    yield return 0;
                }
                bPosted = true;

                string leaderboardEntriesResponse = string.Copy(www.text);

                // Clean up the JSON received
                leaderboardEntriesResponse = leaderboardEntriesResponse.Replace("\n", string.Empty);
                leaderboardEntriesResponse = leaderboardEntriesResponse.Replace("\r", string.Empty);
                leaderboardEntriesResponse = "{\"Leaderboards\":" + leaderboardEntriesResponse + "}";

                JObject jsonData = JObject.Parse(leaderboardEntriesResponse);
                JArray leaderboardDataArray = (JArray)jsonData["Leaderboards"];

                int numLevels = leaderboardDataArray.Count;

                Debug.Log("numLevels: " + numLevels + ", LevelId: " + currentLevelDatabaseID);

                if (leaderboardEntriesOnlineWeek != null)
                {
                    leaderboardEntriesOnlineWeek.Clear();
                }

                leaderboardEntriesOnlineWeek = new List<LeaderboardData>();

                foreach (var leaderboardEntry in leaderboardDataArray)
                {
                    // Leaderboard entry level ID matches this current level ID
                    string leaderboardEntryLevelID = leaderboardEntry["leaderboardId"].ToString();
                    // This is kind of inefficient we should service the foreach loop completely and break out when we have found our leaderboardId's levels
                    if (leaderboardEntryLevelID == currentLevelDatabaseID)
                    {
                        // Check if data player data has been found to prevent false negatives on display
                        if (leaderboardEntry["username"].ToString() == username && !omniLiveLeaderboard.GetbPlayerDataFoundInDBWeek())
                        {
                            omniLiveLeaderboard.SetbPlayerDataFoundInDBWeek(true);
                        }

                        LeaderboardData newLeaderboardDataEntry = JsonConvert.DeserializeObject<LeaderboardData>(leaderboardEntry.ToString());

                        leaderboardEntriesOnlineWeek.Add(newLeaderboardDataEntry);
                    }

                    yield return 0;
                }

                // Sort this list by LeaderboardData.score then by timeCompleted then accuracy then stepCounter
                leaderboardEntriesOnlineWeek = leaderboardEntriesOnlineWeek.OrderByDescending(x => x.score)
                                                                           .ThenBy(x => x.levelStats.timeCompleted)
                                                                           .ThenByDescending(x => x.levelStats.accuracy)
                                                                           .ThenBy(x => x.levelStats.stepCount).ToList();

                bPosted = false;

                // Initialize the Omni Live leaderboard after we have all of the local and online data
                if (!omniLiveLeaderboard.IsInitialized())
                {
                    // This assumes local leaderboard is synced with online leaderboard
                    omniLiveLeaderboard.Initialize();
                }
            }
        }

        public void UpdateDataOnLevelComplete()
        {
            // Completing a level means the player now has an entry in every list, so all four
            // found-flags are set before the lists are searched.
            if (!omniLiveLeaderboard.GetbPlayerDataFoundInDBAllTime())
            {
                omniLiveLeaderboard.SetbPlayerDataFoundInDBAllTime(true);
            }

            if (!omniLiveLeaderboard.GetbPlayerDataFoundInDBMonth())
            {
                omniLiveLeaderboard.SetbPlayerDataFoundInDBMonth(true);
            }

            if (!omniLiveLeaderboard.GetbPlayerDataFoundInDBWeek())
            {
                omniLiveLeaderboard.SetbPlayerDataFoundInDBWeek(true);
            }

            if (!omniLiveLeaderboard.GetbPlayerDataFoundInDBLocal())
            {
                omniLiveLeaderboard.SetbPlayerDataFoundInDBLocal(true);
            }

            // DATA WE GENERATE TO UPDATE OUR LOCAL LEADERBOARD DATA
            LeaderboardData leaderboardDataEntry = new LeaderboardData();
            leaderboardDataEntry.levelStats = new LeaderboardLevelStats();

            // Grab player stats
            LevelStats currentLevelStats = playerDataManager.GetLevelStats();

            // Update our new LeaderboardData entry
            leaderboardDataEntry.leaderboardId              = currentLevelDatabaseID;
            leaderboardDataEntry.username                   = username;
            leaderboardDataEntry.score                      = (int)currentLevelStats.score;
            leaderboardDataEntry.created                    = DateTime.UtcNow.ToString("yyyyMMddTHHmmssZ");

            // We grab the steps from the main game controller
            leaderboardDataEntry.levelStats.stepCount       = mainGameController.GetCurrentLevelStepCounter();

            // The rest of the player stats have to be recomputed because of how they're stored in PlayerPrefs
            leaderboardDataEntry.levelStats.targetsScore    = currentLevelStats.positivePoints;
            leaderboardDataEntry.levelStats.timeBonus       = currentLevelStats.runTimeStarRankingPoints;
            leaderboardDataEntry.levelStats.hitStreakBonus  = currentLevelStats.levelHitStreakBonus;
            leaderboardDataEntry.levelStats.accuracyBonus   = currentLevelStats.levelAccuracyPercentageBonus;
            leaderboardDataEntry.levelStats.penalties       = currentLevelStats.penalties;
            leaderboardDataEntry.levelStats.timeCompleted   = currentLevelStats.runTime;
            if (currentLevelStats.positiveTargetsHit == 0)
            {
                // Potential divide by 0
                leaderboardDataEntry.levelStats.accuracy    = 0;
            }
            else
            {
                // Accuracy is a percentage of hits over shots; 15 hits from 20 shots gives 75.
                // Zero hits gives 0 without dividing.
                leaderboardDataEntry.levelStats.accuracy    = ((float)currentLevelStats.positiveTargetsHit / currentLevelStats.shotsTaken) * 100;
            }

            // Check if player has an entry for this level (an entry is a level with a higher score)
            bool bShowPersonalBestNotificationAllTime  = false;
            bool bShowPersonalBestNotificationMonth    = false;
            bool bShowPersonalBestNotificationWeek     = false;

            // First we become aware of the leaderboards that exist, so we can then check for higher score entries below
            // We only show all of these before the user sees the leaderboards as a notification, on level complete

            for (int i = 0; i < leaderboardEntriesOnlineAll.Count; ++i)
            {
                // When the local board is in use, no online list is touched and no notification is
                // shown.
                if (leaderboardEntriesOnlineAll[i].username == leaderboardDataEntry.username && !bUseLocalLeaderboard)
                {
                    bShowPersonalBestNotificationAllTime = true;

                    // Only a strictly higher score replaces the stored entry; an equal score keeps
                    // the older one and shows the older one as the best.
                    if (leaderboardEntriesOnlineAll[i].score < leaderboardDataEntry.score)
                    {
                        // Only the first matching entry is replaced if a name appears twice; each
                        // match is compared separately.
                        leaderboardEntriesOnlineAll[i] = leaderboardDataEntry;
                        omniLiveLeaderboard.ShowPersonalBestNotification(leaderboardDataEntry, leaderboardDataEntry, true);
                    }
                    else
                    {
                        omniLiveLeaderboard.ShowPersonalBestNotification(leaderboardDataEntry, leaderboardEntriesOnlineAll[i], false);
                    }
                }
            }

            for (int i = 0; i < leaderboardEntriesOnlineMonth.Count; ++i)
            {
                if (leaderboardEntriesOnlineMonth[i].username == leaderboardDataEntry.username && !bUseLocalLeaderboard)
                {
                    bShowPersonalBestNotificationMonth = true;

                    if (leaderboardEntriesOnlineMonth[i].score < leaderboardDataEntry.score)
                    {
                        leaderboardEntriesOnlineMonth[i] = leaderboardDataEntry;
                    }
                }
            }

            for (int i = 0; i < leaderboardEntriesOnlineWeek.Count; ++i)
            {
                if (leaderboardEntriesOnlineWeek[i].username == leaderboardDataEntry.username && !bUseLocalLeaderboard)
                {
                    bShowPersonalBestNotificationWeek = true;

                    if (leaderboardEntriesOnlineWeek[i].score < leaderboardDataEntry.score)
                    {
                        leaderboardEntriesOnlineWeek[i] = leaderboardDataEntry;
                    }
                }
            }

            // A player with no entry in a list gets this run added; the all-time list alone raises
            // the notification.
            if (!bUseLocalLeaderboard)
            {
                // Player doesnt have an entry for this level, so we add him to all of the leaderboards
                if (!bShowPersonalBestNotificationAllTime)
                {
                    leaderboardEntriesOnlineAll.Add(leaderboardDataEntry);
                    omniLiveLeaderboard.ShowPersonalBestNotification(leaderboardDataEntry, leaderboardDataEntry, true);
                }

                if (!bShowPersonalBestNotificationMonth)
                {
                    leaderboardEntriesOnlineMonth.Add(leaderboardDataEntry);
                }

                if (!bShowPersonalBestNotificationWeek)
                {
                    leaderboardEntriesOnlineWeek.Add(leaderboardDataEntry);
                }
            }

            // Re-sort after adding the data, we must also resort after updating the indices with a for loop
            leaderboardEntriesOnlineAll = leaderboardEntriesOnlineAll.OrderByDescending(x => x.score)
                                                                     .ThenBy(x => x.levelStats.timeCompleted)
                                                                     .ThenByDescending(x => x.levelStats.accuracy)
                                                                     .ThenBy(x => x.levelStats.stepCount).ToList();

            leaderboardEntriesOnlineMonth = leaderboardEntriesOnlineMonth.OrderByDescending(x => x.score)
                                                                         .ThenBy(x => x.levelStats.timeCompleted)
                                                                         .ThenByDescending(x => x.levelStats.accuracy)
                                                                         .ThenBy(x => x.levelStats.stepCount).ToList();

            leaderboardEntriesOnlineWeek = leaderboardEntriesOnlineWeek.OrderByDescending(x => x.score)
                                                                       .ThenBy(x => x.levelStats.timeCompleted)
                                                                       .ThenByDescending(x => x.levelStats.accuracy)
                                                                       .ThenBy(x => x.levelStats.stepCount).ToList();

            leaderboardEntriesLocal = leaderboardEntriesLocal.OrderByDescending(x => x.score)
                                                             .ThenBy(x => x.levelStats.timeCompleted)
                                                             .ThenByDescending(x => x.levelStats.accuracy)
                                                             .ThenBy(x => x.levelStats.stepCount).ToList();

            // Only show the top 999 in each list, in case a lot of users play this level its possible that we recieve a massive response
            // Also need to remember to only grab 999 each time so we dont waste space
            if (leaderboardEntriesOnlineAll.Count > MAX_DISPLAY_NUM)
            {
                int lastIndex = leaderboardEntriesOnlineAll.Count - MAX_DISPLAY_NUM;
                leaderboardEntriesOnlineAll.RemoveRange(MAX_DISPLAY_NUM, lastIndex);
            }

            if (leaderboardEntriesOnlineMonth.Count > MAX_DISPLAY_NUM)
            {
                int lastIndex = leaderboardEntriesOnlineMonth.Count - MAX_DISPLAY_NUM;
                leaderboardEntriesOnlineMonth.RemoveRange(MAX_DISPLAY_NUM, lastIndex);
            }

            if (leaderboardEntriesOnlineWeek.Count > MAX_DISPLAY_NUM)
            {
                int lastIndex = leaderboardEntriesOnlineWeek.Count - MAX_DISPLAY_NUM;
                leaderboardEntriesOnlineWeek.RemoveRange(MAX_DISPLAY_NUM, lastIndex);
            }

            if (leaderboardEntriesLocal.Count > MAX_DISPLAY_NUM)
            {
                int lastIndex = leaderboardEntriesLocal.Count - MAX_DISPLAY_NUM;
                leaderboardEntriesLocal.RemoveRange(MAX_DISPLAY_NUM, lastIndex);
            }

            // Update indices again after we add the username to the leaderboard after resorting again
            // This is no longer a limitation because we can update some data in coroutines as they're received -- We can tell the class which leaderboard ID we're updating in all of the lists in the GetLeaderboardEntries() functions
            if (omniLiveLeaderboard.GetbPlayerDataFoundInDBAllTime())
            {
                for (int i = 0; i < leaderboardEntriesOnlineAll.Count; ++i)
                {
                    // The first match is taken, which after sorting is the player's best entry.
                    if (leaderboardEntriesOnlineAll[i].username == username)
                    {
                        omniLiveLeaderboard.SetPlayerDataFoundInDBIndex(i, WWW_OmniLiveLeaderboard.EActiveLeaderboardView.AllTime);
                        break;
                    }
                }
            }

            if (omniLiveLeaderboard.GetbPlayerDataFoundInDBMonth())
            {
                for (int i = 0; i < leaderboardEntriesOnlineMonth.Count; ++i)
                {
                    if (leaderboardEntriesOnlineMonth[i].username == username)
                    {
                        omniLiveLeaderboard.SetPlayerDataFoundInDBIndex(i, WWW_OmniLiveLeaderboard.EActiveLeaderboardView.Monthly);
                        break;
                    }
                }
            }

            if (omniLiveLeaderboard.GetbPlayerDataFoundInDBWeek())
            {
                for (int i = 0; i < leaderboardEntriesOnlineWeek.Count; ++i)
                {
                    if (leaderboardEntriesOnlineWeek[i].username == username)
                    {
                        omniLiveLeaderboard.SetPlayerDataFoundInDBIndex(i, WWW_OmniLiveLeaderboard.EActiveLeaderboardView.Weekly);
                        break;
                    }
                }
            }

            if (omniLiveLeaderboard.GetbPlayerDataFoundInDBLocal())
            {
                for (int i = 0; i < leaderboardEntriesLocal.Count; ++i)
                {
                    if (leaderboardEntriesLocal[i].username == username)
                    {
                        omniLiveLeaderboard.SetPlayerDataFoundInDBIndex(i, WWW_OmniLiveLeaderboard.EActiveLeaderboardView.Local);
                        break;
                    }
                }
            }

            // Display the user's rank in each list
            omniLiveLeaderboard.ViewDisplayCurrentUserRank();
        }

        // Checks for Internet connectivity to www.google.com -- Works but google could block pings or shutdown their service
        public bool IsConnectedToInternet
        {
            get
            {
                Uri uri = new Uri("http://www.google.com");
                string host = uri.Host;

                bool pingable = false;
                System.Net.NetworkInformation.Ping pinger = new System.Net.NetworkInformation.Ping();
                try
                {
                    // Waits up to 3000 ms for a reply; any failure or exception counts as offline.
                    System.Net.NetworkInformation.PingReply reply = pinger.Send(host, 3000);
                    if (reply.Status == System.Net.NetworkInformation.IPStatus.Success)
                    {
                        return true;
                    }
                }
                catch(Exception ex)
                {
                    Debug.LogError(ex.Message);
                }

                return pingable;
            }
        }

        // Checks for Internet connectivity to www.google.com -- This also doesnt seem to work as expected because it just tries to look up google and cant, dumb wifi networks
        public bool HasConnection()
        {
            try
            {
                // Success only means the name resolved through DNS; it makes no request to the
                // host.
                System.Net.IPHostEntry hostEntry = System.Net.Dns.GetHostEntry("www.google.com");
                Debug.Log(hostEntry.ToString());
                Debug.Log("Connected to Internet");
                return true;
            }
            catch (Exception ex)
            {
                Debug.LogError(ex.Message);
                return false;
            }
        }

        // Loads a list of LeaderboardData from the device
        private void DeserializeLocalHighScoresData()
        {
            // File name depends on level name
            string filename = myLeaderboardLevelName.ToString() + "_OmniOnline.dat";

            Debug.Log("DeserializeLocalHighScoresData");

            if (File.Exists(Application.persistentDataPath + "/" + filename))
            {
                string jsonLeaderboardData = string.Empty;

                try
                {
                    FileStream file = File.Open(Application.persistentDataPath + "/" + filename, FileMode.Open);
                    StreamReader textReader = new StreamReader(file);
                    jsonLeaderboardData = textReader.ReadToEnd();

                    textReader.Close();
                    file.Close();
                }
                catch (IOException ex)
                {
                    Debug.LogError("Failed to read local leaderboard data " + ex.Message);
                    return;
                }

                jsonLeaderboardData = jsonLeaderboardData.Replace("\n", string.Empty);
                jsonLeaderboardData = jsonLeaderboardData.Replace("\r", string.Empty);
                if (jsonLeaderboardData.Length > 0 && jsonLeaderboardData[0] != '[')
                {
                    // A file that holds one object instead of an array is wrapped in brackets, so
                    // both forms parse as an array.
                    jsonLeaderboardData = "[" + jsonLeaderboardData + "]";
                }
                jsonLeaderboardData = "{\"Leaderboards\":" + jsonLeaderboardData + "}";

                // After the wrapping above the string is never empty, so this branch always runs
                // when the file exists.
                if (jsonLeaderboardData.Length > 0 && jsonLeaderboardData != "\0")
                {
                    // For whatever reason we're forced to do the JSON garbage this way
                    try
                    {
                        JObject jsonData = JObject.Parse(jsonLeaderboardData);
                        JArray leaderboardDataArray = (JArray)jsonData["Leaderboards"];

                        int numLevels = leaderboardDataArray.Count;

                        Debug.Log("numLevels: " + numLevels);

                        if (leaderboardEntriesLocal != null)
                        {
                            leaderboardEntriesLocal.Clear();
                        }

                        leaderboardEntriesLocal = new List<LeaderboardData>();

                        foreach (var leaderboardEntry in leaderboardDataArray)
                        {
                            // Leaderboard entry level ID matches this current level ID
                            string leaderboardEntryLevelID = leaderboardEntry["leaderboardId"].ToString();

                            // This case is when a level is first created because there is no current database ID for it
                            if (leaderboardEntryLevelID == string.Empty && currentLevelDatabaseID == null)
                            {
                                // We have to grab the leaderboard ID here, because it might not have come from GetPassword() if we had a connection error
                                leaderboardEntryLevelID = myLeaderboardLevelName.ToString();
                                currentLevelDatabaseID = myLeaderboardLevelName.ToString();
                            }

                            if (leaderboardEntry["username"].ToString() == username && !omniLiveLeaderboard.GetbPlayerDataFoundInDBLocal())
                            {
                                omniLiveLeaderboard.SetbPlayerDataFoundInDBLocal(true);
                            }

                            LeaderboardData newLeaderboardDataEntry = JsonConvert.DeserializeObject<LeaderboardData>(leaderboardEntry.ToString());

                            // We need to check the version here on the first deserialization, if it's not the same version discard this leaderboard entry because we cant guarantee how much memory we've allocated for it
                            if (newLeaderboardDataEntry.version == currentVersion)
                            {
                                leaderboardEntriesLocal.Add(newLeaderboardDataEntry);
                            }
                        }

                        // This gets sorted each time, so its probably in order when its written/read so we could stop sorting these and let the database do all of that work when we want to display it amongst other users
                        // This will only display the players personal local best for each particular level in order of score, time completed, accuracy, stepcount, etc
                        leaderboardEntriesLocal = leaderboardEntriesLocal.OrderByDescending(x => x.score)
                                                                         .ThenBy(x => x.levelStats.timeCompleted)
                                                                         .ThenByDescending(x => x.levelStats.accuracy)
                                                                         .ThenBy(x => x.levelStats.stepCount).ToList();
                    }
                    catch (Exception ex)
                    {
                        Debug.LogError("Failed to read local leaderboard data " + ex.Message);
                        return;
                    }

                    bPosted = false;

                    // Initialize the Omni Live leaderboard after we have all of the local and online data
                    if (!omniLiveLeaderboard.IsInitialized())
                    {
                        // This assumes local leaderboard is synced with online leaderboard (local must equal online if connected to internet and user is in the DB)
                        omniLiveLeaderboard.Initialize();
                    }
                }
                else
                {
                    // Only reached when the text is empty; a missing file leaves
                    // leaderboardEntriesLocal as it was.
                    leaderboardEntriesLocal = new List<LeaderboardData>();
                }
            }
        }

        // Saves a list of LeaderboardData to the device
        private void SerializeLocalHighScoresData()
        {
            // File name depends on level name
            string filename = myLeaderboardLevelName.ToString() + "_OmniOnline.dat";

            // DATA WE GENERATE TO UPDATE OUR LOCAL LEADERBOARD DATA
            LeaderboardData leaderboardDataEntry = new LeaderboardData();
            leaderboardDataEntry.levelStats = new LeaderboardLevelStats();

            // Grab player stats
            LevelStats currentLevelStats = playerDataManager.GetLevelStats();

            // Update our new LeaderboardData entry
            leaderboardDataEntry.leaderboardId = currentLevelDatabaseID;
            leaderboardDataEntry.username = username;
            leaderboardDataEntry.score = (int)currentLevelStats.score;
            leaderboardDataEntry.version = currentVersion;
            leaderboardDataEntry.created = DateTime.UtcNow.ToString("yyyyMMddTHHmmssZ");

            // We grab the steps from the main game controller
            leaderboardDataEntry.levelStats.stepCount = mainGameController.GetCurrentLevelStepCounter();

            // The rest of the player stats have to be recomputed because of how they're stored in PlayerPrefs
            leaderboardDataEntry.levelStats.targetsScore = currentLevelStats.positivePoints;
            leaderboardDataEntry.levelStats.timeBonus = currentLevelStats.runTimeStarRankingPoints;
            leaderboardDataEntry.levelStats.hitStreakBonus = currentLevelStats.levelHitStreakBonus;
            leaderboardDataEntry.levelStats.accuracyBonus = currentLevelStats.levelAccuracyPercentageBonus;
            leaderboardDataEntry.levelStats.penalties = currentLevelStats.penalties;
            leaderboardDataEntry.levelStats.timeCompleted = currentLevelStats.runTime;
            if (currentLevelStats.positiveTargetsHit == 0)
            {
                // Potential divide by 0
                leaderboardDataEntry.levelStats.accuracy = 0;
            }
            else
            {
                leaderboardDataEntry.levelStats.accuracy = ((float)currentLevelStats.positiveTargetsHit / currentLevelStats.shotsTaken) * 100;
            }

            // Generate the JSON file based upon the LeaderboardData -- MAke sure we're writing the same version that we read
            if (leaderboardDataEntry.version == currentVersion)
            {
                // Every finished run is appended, so the file keeps all runs, not one per player;
                // the list must already exist, which DeserializeLocalHighScoresData or the
                // serialized field provides.
                leaderboardEntriesLocal.Add(leaderboardDataEntry);
            }

            // This will only display the players personal local best for each particular level in order of score, time completed, accuracy, stepcount, etc
            leaderboardEntriesLocal = leaderboardEntriesLocal.OrderByDescending(x => x.score)
                                                             .ThenBy(x => x.levelStats.timeCompleted)
                                                             .ThenByDescending(x => x.levelStats.accuracy)
                                                             .ThenBy(x => x.levelStats.stepCount).ToList();

            // We dont need to put OmniLeaderboard here, because we technically have announced our local leaderboard to the data source already as a list
            string jsonValue = JsonConvert.SerializeObject(leaderboardEntriesLocal);
            jsonValue = jsonValue.Replace("\r\n", string.Empty);

            Debug.Log("SerializeLocalHighScores");

            // Attempt to write the local high scores to a file
            try
            {
                // WriteAllText replaces the whole file with the sorted list each time.
                File.WriteAllText(Application.persistentDataPath + "/" + filename, jsonValue);
            }
            catch (Exception ex)
            {
                Debug.LogError("Failed to write to file " + Application.persistentDataPath + "/" + filename + " " + ex.Message);
            }

            // Called even when the write fails, so the view reflects the in-memory list.
            omniLiveLeaderboard.UpdateViewsOnLevelComplete();
        }

        // Update is called once per frame
        void Update()
        {
            // Player_DataManager may appear after Start, so it is searched for each frame until
            // found.
            if (playerDataManager == null)
            {
                playerDataManager = FindObjectOfType<Player_DataManager>();
            }
        }
    }
}
