/*
 * Stores the best right and left distances and the days-survived count in PlayerPrefs. HighScore
 * returns the larger best distance.
 */
using UnityEngine;

public static class ScoreManager 
{
	public static float HighScore
	{
		get
		{
			float right = PlayerPrefs.GetFloat("Best Distance Right", 0);
			float left = PlayerPrefs.GetFloat("Best Distance Left", 0);
			return ((right > left) ? right : left);
		}
	}
	
	public static float HighScoreRight
	{
		get
		{
			return PlayerPrefs.GetFloat("Best Distance Right", 0);
		}
	}
	
	public static float HighScoreLeft
	{
		get
		{
			return PlayerPrefs.GetFloat("Best Distance Left", 0);
		} 
	}
	
	/// <summary>
	/// Scores of zero or less are ignored, and a new best is saved only when it is strictly higher
	/// for its own direction. With a best right of 120, a right score of 150 is saved but 100 is
	/// not.
	/// </summary>
	public static void SaveScore(PlayerDirection dir, float score)
	{
		// save high score
		if(score <= 0)
		{
			return;
		}
		
		if(dir == PlayerDirection.Right)
		{
			if(score > HighScoreRight)
			{
				PlayerPrefs.SetFloat("Best Distance Right", score);
			}
		}
		else if (dir == PlayerDirection.Left)
		{
			if(score > HighScoreLeft)
			{
				PlayerPrefs.SetFloat("Best Distance Left", score);
			}
		}
	}
	
	public static void ResetScore()
	{
		PlayerPrefs.SetFloat("Best Distance Right", 0);
		PlayerPrefs.SetFloat("Best Distance Left", 0);
	}
	
	public static int Day
	{
		get
		{
			return PlayerPrefs.GetInt("Days Survived", 0);
		}
	}
	
	public static void SaveDay(int day)
	{
		PlayerPrefs.SetInt("Days Survived", day);
	}
}
