// Stand-in for Google Play Games (GooglePlayGames, GooglePlayGames.BasicApi), a sign-in service:
// signing in always succeeds; achievement progress and leaderboard scores are kept in memory.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        static PlayGamesPlatform instance;

        // Progress per achievement id, and the best score per leaderboard id, for the host to read.
        public readonly Dictionary<string, double> Progress = new Dictionary<string, double>();
        public readonly Dictionary<string, long> Scores = new Dictionary<string, long>();

        public static PlayGamesPlatform Instance => instance ?? (instance = new PlayGamesPlatform());

        // Makes Play Games the platform behind Social.
        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        internal static void ResetStandIn() => instance = null;

        public ILocalUser localUser => this;
        public bool authenticated { get; private set; }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            callback?.Invoke(true);
        }

        public BasicApi.Achievement GetAchievement(string achievementId) =>
            new BasicApi.Achievement { Id = achievementId, IsUnlocked = Progress.TryGetValue(achievementId, out double p) && p >= 100 };

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (authenticated)
                Progress[achievementID] = progress;
            callback?.Invoke(authenticated);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (authenticated && (!Scores.TryGetValue(board, out long best) || score > best))
                Scores[board] = score;
            callback?.Invoke(authenticated);
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public class Achievement
    {
        public string Id { get; set; }
        public bool IsUnlocked { get; set; }
    }
}
