/*
 * The game's link to the social platform that PlayGamesPlatform.Activate made active: it signs the
 * local user in, reports scores and achievement progress, and opens the platform's views. It
 * remembers which achievements are complete, those the platform gives at sign-in and those
 * reported at 100, so that a complete achievement is never reported again.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System.Collections.Generic;

public class GameCenterSingleton
{
	private static GameCenterSingleton _instance;

	private List<string> completedAchievements = new List<string>();

	public static GameCenterSingleton Instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = new GameCenterSingleton();
			}

			return _instance;
		}
	}

	public void Initialize()
	{
		completedAchievements.Clear();
		Social.localUser.Authenticate(delegate(bool success)
		{
			if(success)
			{
				Social.LoadAchievements(HandleAchievementsLoaded);
			}
		});
	}

	void HandleAchievementsLoaded(IAchievement[] achievements)
	{
		foreach(IAchievement a in achievements)
		{
			if(a.completed && !completedAchievements.Contains(a.id))
				completedAchievements.Add(a.id);
		}
	}

	public bool IsAchievementComplete(string achievementID)
	{
		return completedAchievements.Contains(achievementID);
	}

	public void ReportAchievementProgress(string achievementID, float progress)
	{
		if(IsAchievementComplete(achievementID))
			return;

		Social.ReportProgress(achievementID, progress, delegate(bool success)
		{
			if(success && progress >= 100f && !completedAchievements.Contains(achievementID))
				completedAchievements.Add(achievementID);
		});
	}

	/// <summary>
	/// Leaderboard scores are whole numbers, so the distance goes in hundredths of a metre.
	/// </summary>
	public void ReportScore(float score, string leaderboardID)
	{
		Social.ReportScore((long)(score * 100f), leaderboardID, delegate(bool success) { });
	}

	public void ResetAchievements()
	{
		completedAchievements.Clear();
	}

	public void ShowLeaderboardUI()
	{
		Social.ShowLeaderboardUI();
	}

	public void ShowAchievementUI()
	{
		Social.ShowAchievementsUI();
	}
}
