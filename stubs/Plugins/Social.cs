// Stands in for Unity's Social API (UnityEngine.Social and the UnityEngine.SocialPlatforms
// interfaces), with only the members the game scripts call. Every call goes to Social.Active; until
// PlayGamesPlatform.Activate() sets it, that is the same Play Games stand-in (GooglePlayGames.PlayGamesPlatform).
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        private static ISocialPlatform s_Active;

        public static ISocialPlatform Active
        {
            get
            {
                if (s_Active == null)
                {
                    s_Active = GooglePlayGames.PlayGamesPlatform.Instance;
                }
                return s_Active;
            }
            set { s_Active = value; }
        }

        // Not Unity: forgets the active platform and its signed-in player, so a new run signs in anew
        // (for Engine.Reset). The service's records stay in their file.
        internal static void Reset()
        {
            s_Active = null;
            GooglePlayGames.PlayGamesPlatform.ResetInstance();
        }

        public static ILocalUser localUser
        {
            get { return Active.localUser; }
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Active.ReportProgress(achievementID, progress, callback);
        }

        public static void LoadAchievements(Action<IAchievement[]> callback)
        {
            Active.LoadAchievements(callback);
        }

        public static IAchievement CreateAchievement()
        {
            return Active.CreateAchievement();
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Active.ReportScore(score, board, callback);
        }

        public static ILeaderboard CreateLeaderboard()
        {
            return Active.CreateLeaderboard();
        }

        public static void ShowAchievementsUI()
        {
            Active.ShowAchievementsUI();
        }

        public static void ShowLeaderboardUI()
        {
            Active.ShowLeaderboardUI();
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void LoadAchievements(Action<IAchievement[]> callback);
        IAchievement CreateAchievement();
        void ReportScore(long score, string board, Action<bool> callback);
        ILeaderboard CreateLeaderboard();
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }

    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
        string id { get; }
        string userName { get; }
    }

    public interface IAchievement
    {
        string id { get; set; }
        double percentCompleted { get; set; }
    }

    public interface ILeaderboard
    {
        string id { get; set; }
        void SetUserFilter(string[] userIDs);
        void LoadScores(Action<bool> callback);
        IScore[] scores { get; }
    }

    public interface IScore
    {
        string userID { get; }
        long value { get; }
    }
}
