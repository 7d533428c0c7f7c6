// Stand-in for the sign-in service's plug-in: the client interface, with the calls the platform makes.
using System;
using System.Collections.Generic;

namespace GooglePlayGames.BasicApi
{
    public interface IPlayGamesClient
    {
        void Authenticate(Action<bool> callback);
        bool IsAuthenticated();
        void SubmitScore(string leaderboardId, long score, Action<bool> callback);
        void UnlockAchievement(string achievementId, Action<bool> callback);
        IEnumerable<string> UnlockedAchievements();
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }
}
