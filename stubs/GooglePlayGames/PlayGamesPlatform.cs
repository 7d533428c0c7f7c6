// Stand-in for the sign-in service's plug-in: PlayGamesPlatform becomes Unity's active social
// platform and hands every call on to the client that PlayGamesClientFactory gives it.
using System;
using System.Linq;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        readonly IPlayGamesClient client;

        PlayGamesPlatform(IPlayGamesClient client) { this.client = client; }

        public static PlayGamesPlatform Instance { get; private set; }

        public static PlayGamesPlatform Activate()
        {
            Instance = new PlayGamesPlatform(PlayGamesClientFactory.GetPlatformPlayGamesClient());
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser { get { return this; } }
        public bool authenticated { get { return client.IsAuthenticated(); } }
        public void Authenticate(Action<bool> callback) { client.Authenticate(callback); }
        public void ReportScore(long score, string board, Action<bool> callback) { client.SubmitScore(board, score, callback); }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (progress >= 100) client.UnlockAchievement(achievementID, callback);
            else callback(false);
        }

        /// <summary>
        /// This stub loads only the unlocked ids, each marked complete, while the real platform
        /// also loads achievements not yet unlocked.
        /// </summary>
        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            callback(client.UnlockedAchievements().Select(id => (IAchievement)new Achievement(id)).ToArray());
        }

        public void ShowAchievementsUI() { client.ShowAchievementsUI(); }
        public void ShowLeaderboardUI() { client.ShowLeaderboardUI(); }

        sealed class Achievement : IAchievement
        {
            public Achievement(string id) { this.id = id; }
            public string id { get; private set; }
            public bool completed { get { return true; } }
        }
    }
}
