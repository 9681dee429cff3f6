// Stands in for the Google Play Games plugin (GooglePlayGames): the platform behind Social. No
// network: sign-in signs in a local player at once, the best score per leaderboard and the
// reported achievements are kept in memory, and ShowLeaderboardUI prints them to the console.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }

    public class PlayGamesLocalUser : ILocalUser
    {
        public bool authenticated { get; internal set; }
    }

    public class PlayGamesPlatform : ISocialPlatform
    {
        private static PlayGamesPlatform _instance;
        private static PlayGamesClientConfiguration _configuration;

        private readonly PlayGamesLocalUser _localUser = new PlayGamesLocalUser();
        private readonly Dictionary<string, long> _bestScores = new Dictionary<string, long>();
        private readonly Dictionary<string, double> _achievements = new Dictionary<string, double>();

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new PlayGamesPlatform();
                }
                return _instance;
            }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            _configuration = configuration;
        }

        // Makes the Play Games platform the one Social hands on to.
        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser
        {
            get { return _localUser; }
        }

        // Signs in the local player, silently or not; there is no account to ask for here.
        public void Authenticate(Action<bool> callback, bool silent)
        {
            _localUser.authenticated = true;
            callback(true);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!_localUser.authenticated)
            {
                callback(false);
                return;
            }
            long best;
            if (!_bestScores.TryGetValue(board, out best) || score > best)
            {
                _bestScores[board] = score;
            }
            callback(true);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (!_localUser.authenticated)
            {
                callback(false);
                return;
            }
            double kept;
            if (!_achievements.TryGetValue(achievementID, out kept) || progress > kept)
            {
                _achievements[achievementID] = progress;
            }
            callback(true);
        }

        public void ShowLeaderboardUI(string leaderboardId)
        {
            long best;
            if (_bestScores.TryGetValue(leaderboardId, out best))
            {
                Debug.Log("Leaderboard " + leaderboardId + ": local player " + best);
            }
            else
            {
                Debug.Log("Leaderboard " + leaderboardId + ": no scores yet");
            }
            foreach (KeyValuePair<string, double> achievement in _achievements)
            {
                Debug.Log("Achievement " + achievement.Key + ": " + achievement.Value + "%");
            }
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    // Named by the first commit's IClientImpl; no code reads its members.
    public enum CommonStatusCodes
    {
    }

    // Named by the first commit's IClientImpl; no code reads its members.
    public class PlayerStats
    {
    }
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
    // SocialManager imports this namespace; a namespace exists in an assembly only through a type.
    public class Invitation
    {
    }
}

namespace GooglePlayGames.Native.PInvoke
{
    // Named by the first commit's IClientImpl; no code reads its members.
    public class PlatformConfiguration
    {
    }
}
