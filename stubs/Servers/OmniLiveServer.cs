// Stand-in for the OmniLive leaderboard server on a 127.0.0.1 port the caller picks: the
// leaderboard list, posted runs (Basic authorization) and each board's ranking by version, for
// all time, the last 31 days and the last 7 days, each user's best first.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StandIns
{
    public class OmniLiveServer : StandInHttpServer
    {
        public readonly string address;
        readonly List<JObject> leaderboards = new List<JObject>();
        readonly List<JObject> entries = new List<JObject>();

        /// <summary>Serves one leaderboard per level name; each gets the id "board-&lt;n&gt;".</summary>
        public OmniLiveServer(int port, params string[] levels) : this("http://127.0.0.1:" + port, levels) { }

        OmniLiveServer(string address, string[] levels) : base(address + "/")
        {
            this.address = address;
            for (int i = 0; i < levels.Length; i++)
                leaderboards.Add(new JObject { ["id"] = "board-" + (i + 1), ["level"] = levels[i], ["game"] = "OmniShooter", ["name"] = levels[i] + " Leaderboard" });
        }

        public string IdOf(string level) { return (string)leaderboards.First(b => (string)b["level"] == level)["id"]; }

        /// <summary>Stores one LeaderboardData JSON object, as a POST does.</summary>
        public void Store(string json) { lock (this) entries.Add(JObject.Parse(json)); }

        public int Count { get { lock (this) return entries.Count; } }

        protected override (int, string, string) Handle(string method, string path, string authorization, string body)
        {
            string[] parts = path.Trim('/').Split('/');
            if (method == "GET" && path == "/api/leaderboard")
                return (200, "OK", new JArray(leaderboards).ToString(Formatting.None));
            if (method == "POST" && path == "/api/level")
            {
                if (!IsBasic(authorization)) return (401, "Unauthorized", "");
                entries.Add(JObject.Parse(body));
                return (200, "OK", "OK");
            }
            if (method == "GET" && parts.Length >= 5 && parts[0] == "leaderboard" && parts[2] == "version" && parts[4] == "rank")
            {
                int days = parts.Length == 6 ? (parts[5] == "month" ? 31 : parts[5] == "week" ? 7 : -1) : int.MaxValue;
                if (days < 0 || parts.Length > 6) return (404, "Not Found", "");
                DateTime since = days == int.MaxValue ? DateTime.MinValue : DateTime.UtcNow.AddDays(-days);
                var ranked = entries.Where(e => (string)e["leaderboardId"] == parts[1] && (string)e["version"] == parts[3] && Created(e) >= since)
                                    .GroupBy(e => (string)e["username"])
                                    .Select(user => user.OrderByDescending(e => (int)e["score"]).First())
                                    .OrderByDescending(e => (int)e["score"]);
                return (200, "OK", new JArray(ranked).ToString(Formatting.None));
            }
            return (404, "Not Found", "");
        }

        static DateTime Created(JObject entry)
        {
            return DateTime.ParseExact((string)entry["created"], "yyyyMMddTHHmmssZ", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
        }

        static bool IsBasic(string authorization)
        {
            if (authorization == null || !authorization.StartsWith("Basic ")) return false;
            try { return Encoding.ASCII.GetString(Convert.FromBase64String(authorization.Substring(6))).Contains(":"); }
            catch (FormatException) { return false; }
        }
    }
}
