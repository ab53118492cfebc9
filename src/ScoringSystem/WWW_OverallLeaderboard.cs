using System.Collections.Generic;
using System.Linq;

namespace ScoringSystem
{
    /// <summary>
    /// The lobby's overall board: WWW_OmniLiveClient adds every level board's entries to
    /// OverallLeaderboardListAll and counts the levels loaded; the sorted list sums each user's
    /// scores over those levels, highest first. The lists outlive a scene, so a record that a later
    /// lobby load adds again is counted once.
    /// </summary>
    public static class WWW_OverallLeaderboard
    {
        public static List<LeaderboardData> OverallLeaderboardListAll = new List<LeaderboardData>();
        public static int NumberOfLevelsLoaded = 0;

        public static List<LeaderboardData> OverallLeaderboardListSorted
        {
            get
            {
                return OverallLeaderboardListAll.GroupBy(entry => new { entry.leaderboardId, entry.username, entry.created, entry.score })
                                                .Select(record => record.First())
                                                .GroupBy(entry => entry.username)
                                                .Select(user => new LeaderboardData { username = user.Key, score = user.Sum(entry => entry.score) })
                                                .OrderByDescending(entry => entry.score)
                                                .ToList();
            }
        }
    }
}
