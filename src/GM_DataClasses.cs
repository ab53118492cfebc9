/*
 * Declares serializable data shapes for user, password, leaderboard index and leaderboard entry
 * records. Each is a plain field holder, and only LeaderboardData has behaviour: an ordering by
 * score.
 */
using UnityEngine;
using System;


[System.Serializable]
public class UserName
{
    [SerializeField]
    public string id;
    [SerializeField]
    public String username;
    [SerializeField]
    public string status;
    [SerializeField]
    public string email;
}

[System.Serializable]
public class UserPassword
{
    [SerializeField]
    public string Data;
}

[System.Serializable]
public class LeaderboardLevelStats {

    public int stepCount;
    public int targetsScore;
    public int timeBonus;
    public int hitStreakBonus;
    public int accuracyBonus;
    public int penalties;
    public double timeCompleted;
    public double accuracy;

}

[System.Serializable]
public class LeaderboardData : IComparable<LeaderboardData>
{

    public String leaderboardId;
    public String username;
    public int score;
    public String created;
    public int version;
    public LeaderboardLevelStats levelStats;

    /// <summary>
    /// Orders entries by descending score, so sorting a list puts the highest first. For scores 120
    /// and 80, the 120 entry returns -1 and goes ahead; equal scores return 0.
    /// </summary>
    public int CompareTo(LeaderboardData that)
    {
        if (this.score > that.score)
        {
            return -1;
        }
        else if (this.score < that.score)
        {
            return 1;
        }
        return 0;
    }

}

[System.Serializable]
public class LeaderboardIndex
{
    [SerializeField]
    public string id;
    [SerializeField]
    public string level;
    [SerializeField]
    public string game;
    [SerializeField]
    public string name;
}
