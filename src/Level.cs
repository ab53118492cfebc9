/// <summary>
/// Holds one leaderboard entry as get/set properties, with its stats typed as LevelStats.
/// </summary>
public class Level {

    public Level() { }

    public string created { get; set; }
    public string id { get; set; }
    public string leaderboardId { get; set; }
    public LevelStats levelStats { get; set; }
    public int score { get; set; }
    public string username { get; set; }
    public int version { get; set; }


}
