/*
 * Runs whole levels against a board built by LeaderboardBoard. Without a helper service, runs are
 * stored in a local JSON file under persistentDataPath. With a helper service and a local server,
 * runs are posted online. Each test builds the board in the callback given to Play or PlayRound,
 * waits with RunUntil for background loading, and plays hits and finishes through CompleteLevel.
 * It then reads the saved file, the client's lists and the visible rows. The creation dates of
 * stored entries decide whether they reach the all-time, monthly and weekly lists.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using ScoringSystem;
using StandIns;
using UnityEngine;
using Xunit;
using BoardLevel = ScoringSystem.WWW_OmniLiveClient.LeaderboardLevelName;

public class LeaderboardTests : LevelTest
{
    LeaderboardBoard board;

    static string LocalFile { get { return Application.persistentDataPath + "/TO_SF_Foundation_OmniOnline.dat"; } }

    /// <summary>Plays a round once the board's start-up sync has shown the local board.</summary>
    void PlayWithLocalBoard(string serverAddress = null)
    {
        Play(extra: s => board = LeaderboardBoard.Add(BoardLevel.TO_SF_Foundation, serverAddress));
        // This waits for the start-up sync to select the local view before the round starts at the
        // start portal.
        RunUntil(() => board.board.myActiveLeaderboardView == WWW_OmniLiveLeaderboard.EActiveLeaderboardView.Local);
        scene.Enter(scene.startPortal);
    }

    /// <summary>Finishes the round and walks into the leaderboard, as the end of a level does.</summary>
    void CompleteLevel(params ETargetType[] hits)
    {
        foreach (ETargetType hit in hits)
        {
            Hit(hit);
        }
        Finish(10f);
        // Entering the trigger after finishing is what saves or posts the run and refreshes the
        // board.
        scene.Enter(board.trigger);
    }

    /// <summary>
    /// The file is parsed again on each call, so every assert sees the latest save.
    /// </summary>
    static JArray Saved() { return JArray.Parse(File.ReadAllText(LocalFile)); }

    [Fact]
    public void WithoutTheHelperRunsAreSavedLocallyAndReadBackSorted()
    {
        PlayWithLocalBoard();
        CompleteLevel(ETargetType.ETT_Positive_Easy, ETargetType.ETT_Positive_Medium);
        // Saving happens in the background, so the test polls until the file exists.
        RunUntil(() => File.Exists(LocalFile));
        Assert.Equal("Player 1", (string)Saved()[0]["username"]);
        Assert.Equal(100, (int)Saved()[0]["score"]);

        // The data path is taken before loading and set again afterwards, so the second scene
        // reads and writes the same file as the first.
        string dataPath = Application.persistentDataPath;
        scene = LevelScene.Load();
        EngineHost.SetPersistentDataPath(dataPath);
        board = LeaderboardBoard.Add(BoardLevel.TO_SF_Foundation);
        // This waits until the first run has been read back from the file.
        RunUntil(() => board.client.leaderboardEntriesLocal.Count == 1);
        scene.Enter(scene.startPortal);
        CompleteLevel(ETargetType.ETT_Positive_Easy);
        RunUntil(() => Saved().Count == 2);
        EngineHost.Run(0.1f);

        // Entries stay sorted highest first, so the earlier 100 comes before the newer 80.
        Assert.Equal(new[] { 100, 80 }, Saved().Select(e => (int)e["score"]));
        // Ranks are zero-padded to three digits, and empty rows still show their rank with a blank
        // name and score.
        Assert.Equal(new[] { "001", "Player 1", "100" }, board.Row(0));
        Assert.Equal(new[] { "002", "Player 1", "80" }, board.Row(1));
        Assert.Equal(new[] { "003", "", "" }, board.Row(2));
        Assert.Equal("80", board.board.omniLiveLevelStatsView[0].ScoreText.text);
        // 80 is below the saved 100, so no personal-best notification appears, while stats view 0
        // shows this run's score.
        Assert.False(board.board.personalBestNotification.TopScoreNotification.activeSelf);
        Assert.Equal("100%", board.board.omniLiveLevelStatsView[0].AccuracyText.text);
        Assert.Equal("Foundation Leaderboard", board.board.LevelNameMainHeaderText.text);
        // With only local data, the local button is green and each online button is disabled,
        // faded to alpha 0.1 and captioned as unavailable.
        Assert.Equal(Color.green, board.board.leaderboardButtonLocal.GetComponent<UnityEngine.UI.Image>().color);
        foreach (GameObject online in new[] { board.board.leaderboardButtonAllTime, board.board.leaderboardButtonMonth, board.board.leaderboardButtonWeek })
        {
            Assert.False(online.GetComponent<BoxCollider>().enabled);
            Assert.Equal(0.1f, online.GetComponent<UnityEngine.UI.Image>().color.a, 3);
            Assert.Equal("Not Available", online.GetComponentInChildren<UnityEngine.UI.Text>().text);
        }

        // A page down moves the first visible rank from 001 to 006, so paging moves by five rows.
        // Page up comes back, and the user-rank view starts at the player's best, which is rank 1.
        board.board.ViewDisplayPageDown();
        Assert.Equal(new[] { "006", "", "" }, board.Row(0));
        board.board.ViewDisplayPageUp();
        Assert.Equal(new[] { "001", "Player 1", "100" }, board.Row(0));
        board.board.ViewDisplayCurrentUserRank();
        Assert.Equal(new[] { "001", "Player 1", "100" }, board.Row(0));
    }

    [Fact]
    public void FirstLocalRunThrowsNothingAndWalkingInAgainSavesNothingMore()
    {
        PlayWithLocalBoard();
        CompleteLevel(ETargetType.ETT_Positive_Easy);
        RunUntil(() => File.Exists(LocalFile));
        // Walking into the trigger again after the save must neither add a second entry nor log an
        // error.
        scene.Enter(board.trigger);
        EngineHost.Run(0.5f);
        Assert.Single(Saved());
        Assert.Empty(EngineHost.errors);
    }

    static string Entry(string board, string user, int score, int daysAgo)
    {
        // Creation times are in UTC, and daysAgo decides which lists an entry reaches. 1 or 2 days
        // is within the week, 20 days is within the month but not the week, and 60 days reaches
        // only all-time.
        return new JObject
        {
            ["leaderboardId"] = board, ["username"] = user, ["score"] = score, ["version"] = 1,
            ["created"] = DateTime.UtcNow.AddDays(-daysAgo).ToString("yyyyMMddTHHmmssZ"),
            ["levelStats"] = new JObject { ["timeCompleted"] = 30.0, ["accuracy"] = 50.0, ["stepCount"] = 10 }
        }.ToString();
    }

    static OmniLiveServer StartServer()
    {
        // Next(2000) picks a port from 18000 to 19999, which keeps one test's server apart from
        // the next. Every level name except the first declared one is registered.
        return new OmniLiveServer(18000 + new System.Random().Next(2000), Enum.GetNames(typeof(BoardLevel)).Skip(1).ToArray());
    }

    [Fact]
    public void OnlineRunIsPostedAndTheLevelsBoardsAndPersonalBestAreShown()
    {
        using (var helper = new OmniHelperService("Ada L", "secret"))
        using (OmniLiveServer server = StartServer())
        {
            string id = server.IdOf("TO_SF_Foundation");
            // There are six entries on this level and one on another. They are the player's 90 and
            // 40, one user at 150 from 2 days ago, one at 50 from 20 days and one at 300 from 60
            // days.
            server.Store(Entry(id, "Ada L", 90, 1));
            server.Store(Entry(id, "Ada L", 40, 2));
            server.Store(Entry(id, "Bob", 150, 2));
            server.Store(Entry(id, "Cy", 50, 20));
            server.Store(Entry(id, "Di", 300, 60));
            server.Store(Entry(server.IdOf("TO_SF_Bastion"), "Eve", 999, 1));

            PlayRound(extra: s => board = LeaderboardBoard.Add(BoardLevel.TO_SF_Foundation, server.address));
            // A month count of 3 and a week count of 2 are what these dates give once only each
            // user's best is kept.
            RunUntil(() => board.board.IsInitialized() && board.client.leaderboardEntriesOnlineMonth.Count == 3 && board.client.leaderboardEntriesOnlineWeek.Count == 2);
            EngineHost.Run(0.2f);
            // Each list holds one entry per user, the best one, ordered by score. The player's 40
            // is dropped, and the other level's 999 never appears.
            Assert.Equal(new[] { "Di", "Bob", "Ada L", "Cy" }, board.client.leaderboardEntriesOnlineAll.Select(e => e.username));
            Assert.Equal(new[] { "Bob", "Ada L", "Cy" }, board.client.leaderboardEntriesOnlineMonth.Select(e => e.username));
            Assert.Equal(new[] { "Bob", "Ada L" }, board.client.leaderboardEntriesOnlineWeek.Select(e => e.username));
            Assert.Equal(new[] { "Di", "300" }, board.Row(0).Skip(1));

            CompleteLevel(ETargetType.ETT_Positive_Easy, ETargetType.ETT_Positive_Medium);
            // The six stored entries plus the posted run make seven.
            RunUntil(() => server.Count == 7);
            EngineHost.Run(0.1f);

            // 100 beats the player's previous 90, so the new-top-score panel shows it. The player
            // moves to rank 3 in all-time, behind 300 and 150.
            Assert.True(board.board.personalBestNotification.TopScoreNotification.activeSelf);
            Assert.True(board.board.personalBestNotification.NewTopScorePanel.activeSelf);
            Assert.Equal("100", board.board.personalBestNotification.NewHighScoreTextScore.text);
            Assert.Equal(new[] { "003", "Ada L", "100" }, board.Row(2));
            Assert.Equal("100", board.board.omniLiveLevelStatsView[1].ScoreText.text);
            Assert.True(board.board.leaderboardButtonAllTime.GetComponent<BoxCollider>().enabled);
            // In the weekly view the 20-day and 60-day entries drop out, leaving 150 and the new
            // 100.
            board.board.UpdateActiveLeaderboardView(WWW_OmniLiveLeaderboard.EActiveLeaderboardView.Weekly);
            board.board.ViewDisplayTopScores();
            Assert.Equal(new[] { "001", "Bob", "150" }, board.Row(0));
            Assert.Equal(new[] { "002", "Ada L", "100" }, board.Row(1));
            Assert.Equal(new[] { "003", "", "" }, board.Row(2));

            // A fresh scene and board fetch from the server again. The player's all-time entry is
            // now 100 and still third.
            scene = LevelScene.Load();
            board = LeaderboardBoard.Add(BoardLevel.TO_SF_Foundation, server.address);
            RunUntil(() => board.board.IsInitialized());
            Assert.Equal(new[] { "Di", "Bob", "Ada L", "Cy" }, board.client.leaderboardEntriesOnlineAll.Select(e => e.username));
            Assert.Equal(100, board.client.leaderboardEntriesOnlineAll[2].score);
        }
    }

    [Fact]
    public void MonthlyViewTakesThePlayersBestAndRankFromTheMonthsList()
    {
        using (var helper = new OmniHelperService("Ada L", "secret"))
        using (OmniLiveServer server = StartServer())
        {
            string id = server.IdOf("TO_SF_Foundation");
            // Five entries scoring 201 to 205 from 60 days ago outrank the player in all-time but
            // fall outside the month.
            for (int i = 1; i <= 5; i++)
            {
                server.Store(Entry(id, "Old " + i, 200 + i, 60));
            }
            server.Store(Entry(id, "Ada L", 50, 60));
            server.Store(Entry(id, "Bob", 150, 1));
            PlayRound(extra: s => board = LeaderboardBoard.Add(BoardLevel.TO_SF_Foundation, server.address));
            RunUntil(() => board.board.IsInitialized() && board.client.leaderboardEntriesOnlineAll.Count == 7 && board.client.leaderboardEntriesOnlineMonth.Count == 1);
            board.board.UpdateActiveLeaderboardView(WWW_OmniLiveLeaderboard.EActiveLeaderboardView.Monthly);
            // The player has no entry this month, so the monthly stats show 0.
            board.board.UpdateViewsOnLevelComplete();
            Assert.Equal("0", board.board.omniLiveLevelStatsView[1].ScoreText.text);

            CompleteLevel(ETargetType.ETT_Positive_Easy, ETargetType.ETT_Positive_Medium);
            // The seven stored entries plus the posted run make eight.
            RunUntil(() => server.Count == 8);
            EngineHost.Run(0.1f);
            // In the monthly list, the user-rank view puts the player second behind the 150 entry,
            // not behind the five older all-time scores.
            board.board.ViewDisplayCurrentUserRank();
            Assert.Equal(new[] { "002", "Ada L", "100" }, board.Row(1));
        }
    }

    [Fact]
    public void LocalOnlyProfileKeepsTheBoardLocal()
    {
        using (new OmniHelperService("Ada", null))
        {
            PlayWithLocalBoard("http://127.0.0.1:9");
            CompleteLevel(ETargetType.ETT_Positive_Easy);
            RunUntil(() => File.Exists(LocalFile));
            // A profile without the second helper value stays local. The run is saved under the
            // helper's user name, and the online buttons stay disabled.
            Assert.Equal("Ada", (string)Saved()[0]["username"]);
            Assert.False(board.board.leaderboardButtonWeek.GetComponent<BoxCollider>().enabled);
        }
    }

    [Fact]
    public void LobbyBoardShowsEachUsersScoreSummedOverTheLevels()
    {
        using (var helper = new OmniHelperService("Ada", "secret"))
        using (OmniLiveServer server = StartServer())
        {
            server.Store(Entry(server.IdOf("TO_SF_Foundation"), "Ada", 100, 1));
            server.Store(Entry(server.IdOf("TO_SF_Foundation"), "Bob", 150, 1));
            server.Store(Entry(server.IdOf("TO_SF_Bastion"), "Ada", 120, 1));
            server.Store(Entry(server.IdOf("TO_SF_Bastion"), "Cy", 90, 1));
            LeaderboardBoard overall = null;
            // The lobby is loaded twice. NumberOfLevelsLoaded is static and only cleared between
            // tests, so the second visit waits for double the count. The rows must then come out
            // the same, not summed a second time.
            for (int visit = 1; visit <= 2; visit++)
            {
                Play(0, s =>
                {
                    overall = LeaderboardBoard.Add(BoardLevel.TO_SF_Overall, server.address);
                    LeaderboardBoard.Add(BoardLevel.TO_SF_Foundation, server.address);
                    LeaderboardBoard.Add(BoardLevel.TO_SF_Bastion, server.address);
                });
                RunUntil(() => WWW_OverallLeaderboard.NumberOfLevelsLoaded == 4 * visit);
                EngineHost.Run(0.1f);

                // Totals are per user over both levels: 100 plus 120 gives 220, and users found on
                // only one level keep that level's score.
                Assert.Equal(new[] { "001", "Ada", "220" }, overall.Row(0));
                Assert.Equal(new[] { "002", "Bob", "150" }, overall.Row(1));
                Assert.Equal(new[] { "003", "Cy", "90" }, overall.Row(2));
                Assert.Equal(new[] { "004", "", "" }, overall.Row(3));
            }
        }
    }
}
