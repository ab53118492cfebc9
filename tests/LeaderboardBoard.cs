/*
 * Builds the object tree a scene leaderboard expects. A client and a leaderboard view share one
 * GameObject, alongside header and button texts, the personal-best notification's panels, labels
 * for each stats and high-score row view, and a trigger volume. Add wires the fields the
 * leaderboard writes to, so tests can read results back from ordinary Text components. Row then
 * returns one visible high-score row as its rank, name and score strings.
 */
using ScoringSystem;
using UnityEngine;
using UnityEngine.UI;

/// <summary>A leaderboard panel as the scenes hold it: client, views, buttons, notification and trigger.</summary>
public class LeaderboardBoard
{
    public WWW_OmniLiveClient client;
    public WWW_OmniLiveLeaderboard board;
    public Scoring_LeaderboardTrigger trigger;

    public static LeaderboardBoard Add(WWW_OmniLiveClient.LeaderboardLevelName level, string serverAddress = null)
    {
        var result = new LeaderboardBoard();
        var go = new GameObject("Leaderboard " + level);
        result.client = go.AddComponent<WWW_OmniLiveClient>();
        result.client.myLeaderboardLevelName = level;
        // Without an address, the client keeps its own default server address.
        if (serverAddress != null)
        {
            result.client.omniLiveServerAddress = serverAddress;
        }
        WWW_OmniLiveLeaderboard board = result.board = go.AddComponent<WWW_OmniLiveLeaderboard>();
        board.LevelNameStatsHeaderText = Label("StatsHeader", go);
        board.LevelNameMainHeaderText = Label("MainHeader", go);
        board.leaderboardButtonAllTime = Button("AllTime", go);
        board.leaderboardButtonMonth = Button("Month", go);
        board.leaderboardButtonWeek = Button("Week", go);
        board.leaderboardButtonLocal = Button("Local", go);
        // The notification object comes from the board; only its panels and texts are supplied
        // here.
        PersonalBestNotification notification = board.personalBestNotification;
        notification.TopScoreNotification = new GameObject("TopScoreNotification");
        notification.TopScoreNotification.transform.SetParent(go.transform, false);
        // It starts hidden so a test can tell when a new personal best makes it appear.
        notification.TopScoreNotification.SetActive(false);
        notification.NewTopScorePanel = Label("NewTopScore", notification.TopScoreNotification).gameObject;
        notification.OldTopScorePanel = Label("OldTopScore", notification.TopScoreNotification).gameObject;
        notification.NewHighScoreTextScore = Label("NewHighScore", notification.TopScoreNotification);
        notification.CurrentScoreText = Label("CurrentScore", notification.TopScoreNotification);
        notification.PersonalBestText = Label("PersonalBest", notification.TopScoreNotification);
        // The stats and row view arrays already exist on the board. Each element gets its own set
        // of labels, all parented to the board object.
        foreach (WWW_OmniLiveLevelStats stats in board.omniLiveLevelStatsView)
        {
            stats.ScoreText = Label("Score", go);
            stats.TargetPointsText = Label("TargetPoints", go);
            stats.TimeBonusText = Label("TimeBonus", go);
            stats.HitStreakBonusText = Label("HitStreakBonus", go);
            stats.AccuracyBonusText = Label("AccuracyBonus", go);
            stats.PenaltiesText = Label("Penalties", go);
            stats.CompletionTimeText = Label("CompletionTime", go);
            stats.AccuracyText = Label("Accuracy", go);
        }
        foreach (WWW_OmniLiveHighscores row in board.omniLiveHighScoresView)
        {
            row.RankText = Label("Rank", go);
            row.UserNameText = Label("UserName", go);
            row.ScoreText = Label("Score", go);
        }
        var triggerObject = new GameObject("LeaderboardTrigger");
        triggerObject.transform.SetParent(go.transform, false);
        // LeaderboardTests walk the player into this trigger to finish a level and open the board.
        triggerObject.AddComponent<BoxCollider>().isTrigger = true;
        result.trigger = triggerObject.AddComponent<Scoring_LeaderboardTrigger>();
        return result;
    }

    static Text Label(string name, GameObject parent)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go.AddComponent<Text>();
    }

    static GameObject Button(string name, GameObject parent)
    {
        Text text = Label(name, parent);
        GameObject button = text.gameObject;
        // The Text is removed at once because a GameObject carries only one UI graphic and an
        // Image goes on next. The label is made first only to get a parented object.
        Object.DestroyImmediate(text);
        button.AddComponent<Image>();
        button.AddComponent<BoxCollider>();
        // The button's caption lives on a child, which is where the tests read the "Not Available"
        // text from.
        Label("Text", button).fontSize = 40;
        return button;
    }

    public string[] Row(int i)
    {
        // This reads the i-th visible row, not the i-th list entry, so the result reflects the
        // current page and view.
        WWW_OmniLiveHighscores row = board.omniLiveHighScoresView[i];
        return new[] { row.RankText.text, row.UserNameText.text, row.ScoreText.text };
    }
}
