// Stand-in for the sign-in service's plug-in: a client that signs in at once, keeps the reported
// scores and achievements in memory, and prints each report and each view it is asked to open.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GooglePlayGames.BasicApi
{
    public class DummyClient : IPlayGamesClient
    {
        bool signedIn;
        readonly Dictionary<string, long> bestScores = new Dictionary<string, long>();
        readonly List<string> unlocked = new List<string>();

        public void Authenticate(Action<bool> callback)
        {
            signedIn = true;
            Debug.Log("[PlayGames] signed in");
            callback(true);
        }

        public bool IsAuthenticated() { return signedIn; }

        public void SubmitScore(string leaderboardId, long score, Action<bool> callback)
        {
            long best;
            if (!bestScores.TryGetValue(leaderboardId, out best) || score > best) bestScores[leaderboardId] = score;
            Debug.Log("[PlayGames] score " + score + " reported to " + leaderboardId);
            callback(signedIn);
        }

        public void UnlockAchievement(string achievementId, Action<bool> callback)
        {
            if (!unlocked.Contains(achievementId)) unlocked.Add(achievementId);
            Debug.Log("[PlayGames] achievement " + achievementId + " unlocked");
            callback(signedIn);
        }

        public IEnumerable<string> UnlockedAchievements() { return unlocked.ToArray(); }
        public void ShowAchievementsUI() { Debug.Log("[PlayGames] achievements view opened"); }
        public void ShowLeaderboardUI() { Debug.Log("[PlayGames] leaderboards view opened"); }
    }
}
