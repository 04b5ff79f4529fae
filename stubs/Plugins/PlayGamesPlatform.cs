// Stands in for the Google Play Games plugin (GooglePlayGames.PlayGamesPlatform, the Play Games
// service behind Unity's Social API) and for the plugin types that the vendored files under
// 002_GooglePlayGames/src/GooglePlayGames/ name but lack. The service is local: it signs in one
// local player and keeps the reported achievements and scores in playgames.txt under
// Application.persistentDataPath, so a later run sees what an earlier one reported. Answers come
// on the next frame (Engine.NextFrame), as from a remote service; the "screens" print their lists.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        private const string RecordsFile = "playgames.txt";

        private static PlayGamesPlatform s_Instance;

        private readonly LocalUser m_LocalUser = new LocalUser();

        public static bool DebugLogEnabled { get; set; }

        internal static PlayGamesPlatform Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    s_Instance = new PlayGamesPlatform();
                }
                return s_Instance;
            }
        }

        internal static void ResetInstance()
        {
            s_Instance = null;
        }

        /// <summary>Makes the Play Games service the active social platform.</summary>
        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser
        {
            get { return m_LocalUser; }
        }

        /// <summary>Keeps the highest progress (percent) reported for the achievement.</summary>
        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Update("achievement", achievementID, record => record.Value = Math.Max(record.Value, progress), callback);
        }

        /// <summary>Adds steps to an incremental achievement.</summary>
        public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
        {
            Update("achievement", achievementID, record => record.Steps += steps, callback);
        }

        /// <summary>Answers with the local player's achievements (empty when not signed in).</summary>
        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            bool signedIn = m_LocalUser.authenticated;
            Engine.NextFrame(() =>
            {
                List<IAchievement> achievements = new List<IAchievement>();
                if (signedIn)
                {
                    foreach (Record record in Load())
                    {
                        if (record.Kind == "achievement" && record.User == m_LocalUser.id)
                        {
                            achievements.Add(new Achievement { id = record.Id, percentCompleted = record.Value });
                        }
                    }
                }
                callback(achievements.ToArray());
            });
        }

        public IAchievement CreateAchievement()
        {
            return new Achievement();
        }

        /// <summary>Keeps the local player's best score on the board.</summary>
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            Update("score", board, record => record.Value = Math.Max(record.Value, score), callback);
        }

        /// <summary>Changes the local player's record of that kind and id and keeps it; refused before sign-in.</summary>
        private void Update(string kind, string id, Action<Record> change, Action<bool> callback)
        {
            if (!m_LocalUser.authenticated)
            {
                Answer(callback, false);
                return;
            }

            List<Record> records = Load();
            change(Find(records, kind, id));
            Save(records);
            Answer(callback, true);
        }

        public ILeaderboard CreateLeaderboard()
        {
            return new Leaderboard(this);
        }

        public void ShowAchievementsUI()
        {
            Debug.Log("Play Games achievements:");
            foreach (Record record in Load())
            {
                if (record.Kind == "achievement" && record.User == m_LocalUser.id)
                {
                    string steps = record.Steps > 0 ? ", " + record.Steps + " steps" : "";
                    Debug.Log("  " + record.Id + ": " + record.Value.ToString(CultureInfo.InvariantCulture) + "%" + steps);
                }
            }
        }

        /// <summary>Opens the leaderboards screen (shown even before any score) and prints every leaderboard.</summary>
        public void ShowLeaderboardUI()
        {
            Debug.Log("Play Games leaderboards:");
            List<string> boards = new List<string>();
            foreach (Record record in Load())
            {
                if (record.Kind == "score" && !boards.Contains(record.Id))
                {
                    boards.Add(record.Id);
                }
            }
            foreach (string board in boards)
            {
                ShowLeaderboardUI(board);
            }
        }

        /// <summary>Prints the board's scores, best first.</summary>
        public void ShowLeaderboardUI(string leaderboardId)
        {
            Debug.Log("Play Games leaderboard " + leaderboardId + ":");
            foreach (Score score in ScoresOf(leaderboardId, null))
            {
                Debug.Log("  " + score.rank + ". " + score.userID + " " + score.value);
            }
        }

        private Score[] ScoresOf(string board, string[] userFilter)
        {
            List<Record> found = new List<Record>();
            foreach (Record record in Load())
            {
                if (record.Kind == "score" && record.Id == board
                    && (userFilter == null || userFilter.Length == 0 || Array.IndexOf(userFilter, record.User) >= 0))
                {
                    found.Add(record);
                }
            }
            found.Sort((a, b) => b.Value.CompareTo(a.Value));

            Score[] scores = new Score[found.Count];
            for (int i = 0; i < found.Count; i++)
            {
                scores[i] = new Score { userID = found[i].User, value = (long)found[i].Value, rank = i + 1 };
            }
            return scores;
        }

        private static void Answer(Action<bool> callback, bool success)
        {
            if (callback != null)
            {
                Engine.NextFrame(() => callback(success));
            }
        }

        // The service's records, one a line: kind, id (achievement or board), user, value, steps.
        private class Record
        {
            public string Kind;
            public string Id;
            public string User;
            public double Value;
            public int Steps;
        }

        private Record Find(List<Record> records, string kind, string id)
        {
            foreach (Record record in records)
            {
                if (record.Kind == kind && record.Id == id && record.User == m_LocalUser.id)
                {
                    return record;
                }
            }
            Record added = new Record { Kind = kind, Id = id, User = m_LocalUser.id };
            records.Add(added);
            return added;
        }

        private static string RecordsPath
        {
            get { return Path.Combine(Application.persistentDataPath, RecordsFile); }
        }

        private static List<Record> Load()
        {
            List<Record> records = new List<Record>();
            if (!File.Exists(RecordsPath))
            {
                return records;
            }
            foreach (string line in File.ReadAllLines(RecordsPath))
            {
                string[] fields = line.Split('\t');
                if (fields.Length == 5)
                {
                    records.Add(new Record
                    {
                        Kind = fields[0],
                        Id = fields[1],
                        User = fields[2],
                        Value = double.Parse(fields[3], CultureInfo.InvariantCulture),
                        Steps = int.Parse(fields[4], CultureInfo.InvariantCulture)
                    });
                }
            }
            return records;
        }

        private static void Save(List<Record> records)
        {
            List<string> lines = new List<string>();
            foreach (Record record in records)
            {
                lines.Add(string.Join("\t", record.Kind, record.Id, record.User,
                    record.Value.ToString("R", CultureInfo.InvariantCulture),
                    record.Steps.ToString(CultureInfo.InvariantCulture)));
            }
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(RecordsPath, lines);
        }

        private class LocalUser : ILocalUser
        {
            public bool authenticated { get; private set; }
            public string id { get { return authenticated ? "local_player" : ""; } }
            public string userName { get { return authenticated ? "Player" : ""; } }

            /// <summary>Signs the local player in and answers true on the next frame.</summary>
            public void Authenticate(Action<bool> callback)
            {
                Engine.NextFrame(() =>
                {
                    authenticated = true;
                    if (callback != null)
                    {
                        callback(true);
                    }
                });
            }
        }

        private class Achievement : IAchievement
        {
            public string id { get; set; }
            public double percentCompleted { get; set; }
        }

        private class Score : IScore
        {
            public string userID { get; set; }
            public long value { get; set; }
            public int rank { get; set; }
        }

        private class Leaderboard : ILeaderboard
        {
            private readonly PlayGamesPlatform m_Platform;
            private string[] m_UserFilter;

            public Leaderboard(PlayGamesPlatform platform)
            {
                m_Platform = platform;
                scores = new IScore[0];
            }

            public string id { get; set; }
            public IScore[] scores { get; private set; }

            public void SetUserFilter(string[] userIDs)
            {
                m_UserFilter = userIDs;
            }

            /// <summary>Fills scores with the board's scores (of the filtered users) on the next frame.</summary>
            public void LoadScores(Action<bool> callback)
            {
                bool signedIn = m_Platform.m_LocalUser.authenticated;
                Engine.NextFrame(() =>
                {
                    if (signedIn)
                    {
                        scores = m_Platform.ScoresOf(id, m_UserFilter);
                    }
                    if (callback != null)
                    {
                        callback(signedIn);
                    }
                });
            }
        }
    }
}

namespace GooglePlayGames.OurUtils
{
    public static class Misc
    {
        /// <summary>Gives the value back, or throws ArgumentNullException when it is null.</summary>
        public static T CheckNotNull<T>(T value) where T : class
        {
            if (value == null)
            {
                throw new ArgumentNullException();
            }
            return value;
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    /// <summary>Listener of the app-state calls (AppStateClient); no call of the game reaches it.</summary>
    public interface OnStateLoadedListener
    {
    }
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
    /// <summary>Named by InvitationReceivedDelegate only; the game plays no multiplayer.</summary>
    public class Invitation
    {
    }

    /// <summary>Named by MatchDelegate only; the game plays no multiplayer.</summary>
    public class TurnBasedMatch
    {
    }
}
