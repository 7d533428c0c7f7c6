/*
 * Decides when to show a rate-the-game prompt and rewards players who follow the rating link.
 * ShowWindow checks the saved answer, usage count, install and reminder dates, and the high score.
 * Window buttons arrive through GUIButton.ButtonReleased. Pressing Rate opens the link and records
 * the time. A resume 30 seconds or more later queues a reward and unlocks Gemini. Every exit goes
 * through ExitWindow, which also plays any queued rewards.
 */
using UnityEngine;
using System;

public class RateMeManager : MonoBehaviour 
{
	private static RateMeManager _instance;
	[SerializeField]
	private GameObject rateWindow;
	
	[SerializeField]
	private RewardObject prize;
	private bool rateButtonPressed;
	private bool rewardStarted;
	
	// rate window conditions
	[SerializeField]
	private int minimumDaysOfUse = 3;
	[SerializeField]
	private int minimumTimesOfUse = 5;
	[SerializeField]
	private float minimumScore = 300;
	[SerializeField]
	private int daysBeforeReminding = 3;
	private DateTime ratingStartTime; // when did the user open the rating link
	
	public static RateMeManager Instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = GameObject.Find("RateMeManager").GetComponent<RateMeManager>();
			}
			
			return _instance;
		}
	}
	
	void Start () 
	{
		rateWindow.SetActive(false);
	}
	
	void OnApplicationPause(bool pause){
		// Both flags are cleared first, so a resume under 30 seconds, for example after 10, needs
		// another Rate press. A resume after 45 seconds gives the reward.
		if(!pause && rateButtonPressed)
		{
			rateButtonPressed = false;
			rewardStarted = false;
			if((System.DateTime.Now - ratingStartTime).TotalSeconds >= 30)
			{
				GiveReward();
			}
        }
    }
	
	public void ShowWindow()
	{
		// Any failed condition closes the window instead of showing it. With the defaults the
		// saved answer must still be "Later", and the player needs 5 uses, 3 days since install, 3
		// days since the last Later press and a best distance of at least 300.
		if(GetRateGame() != "Later" ||
			GetUsageCount() < minimumTimesOfUse ||
			GetDaysOfUse() < minimumDaysOfUse ||
			GetDaysAfterLastRateAttempt() < daysBeforeReminding ||
			ScoreManager.HighScore < minimumScore)
		{
			// ExitWindow also starts reward playback, so queued rewards play even when no prompt
			// appears.
			ExitWindow();
			return;
		}
		
		rateWindow.SetActive(true);
	}
	
	void OnEnable()
	{
		GUIButton.ButtonReleased += HandleButtonReleased;
	}
	
	void OnDisable()
	{
		GUIButton.ButtonReleased -= HandleButtonReleased;
	}
	
	void HandleButtonReleased (string name)
	{
		if(name == "Rate")
		{
			rateButtonPressed = true;
			AccessLink();
		}
		else if(name == "Later")
		{	
			// Only Later resets the attempt date, which restarts the daysBeforeReminding wait.
			SetRateAttemptDate(System.DateTime.Now.ToString());
			ExitWindow();
		}
		else if(name == "Never")
		{
			SetRateGame("Never");
			ExitWindow();
		}
	}
	
	void AccessLink()
	{
		// Stops repeated Rate presses from reopening the link and moving ratingStartTime until the
		// app resumes.
		if(rewardStarted) return;
		rewardStarted = true;
		// access link
		Application.OpenURL("itms-apps://itunes.apple.com/app/idYOUR_APP_ID");
		ratingStartTime = System.DateTime.Now;
	}
	
	void GiveReward()
	{
		// give the reward here
		RewardsManager.Instance.AddReward(prize.sprite,
											prize.name,
											prize.description,
											0);	
		PowerUpManager.Instance.Unlock("Gemini");		
		
		// exit window
		SetRateGame("Done");
		ExitWindow();
	}
	
	void ExitWindow()
	{
		rateWindow.SetActive(false);
		RewardsManager.Instance.PlayRewards();
	}
	
	public static void SetRateGame (string value)
	{
		// The key includes GameManager.Instance.version, so each version has its own answer,
		// starting from "Later".
		PlayerPrefs.SetString("Rate Game " + GameManager.Instance.version, value);
	}
 
	public static string GetRateGame()
	{
		return PlayerPrefs.GetString("Rate Game " + GameManager.Instance.version, "Later");
	}
	
	public static void SetInstallDate(string value)
	{
		PlayerPrefs.SetString("Install Date", value);
	}
	
	public static string GetInstallDate()
	{
		// GameManager.Awake saves it at the first launch; with nothing saved this defaults to today.
		return PlayerPrefs.GetString("Install Date", System.DateTime.Now.Date.ToString());
	}
	
	public static void AddUsageCount()
	{
		int times = GetUsageCount();
		PlayerPrefs.SetInt("Use",times + 1);
	}
	
	public static void SetUsageCount(int val)
	{
		PlayerPrefs.SetInt("Use",val);
	}
 
	public static int GetUsageCount()
	{
		return PlayerPrefs.GetInt("Use", 0);
	}
 
	public static int GetDaysOfUse()
	{
		// Whole days, truncated: 2.9 days since install gives 2. The saved text is parsed with the
		// current culture.
		return (int)(System.DateTime.Now - Convert.ToDateTime(GetInstallDate())).TotalDays;
	}
	
	public static void SetRateAttemptDate(string value)
	{
		PlayerPrefs.SetString("Rate Attempt Date", value);
	}
	
  	public static string GetRateAttemptDate()
	{
		// Saved with the install date at the first launch; with nothing saved this returns today.
		return PlayerPrefs.GetString("Rate Attempt Date", System.DateTime.Now.Date.ToString());
	}
	
	public static int GetDaysAfterLastRateAttempt()
	{
		return (int)(System.DateTime.Now - Convert.ToDateTime(GetRateAttemptDate())).TotalDays;
	}
	
	public static void SetLastDayPlayed(string value)
	{
		PlayerPrefs.SetString("Last Day Played", value);
	}
 
	public static string GetLastDayPlayed()
	{
		// Empty when nothing is saved, so a new player's first level load counts as a new day.
		return PlayerPrefs.GetString("Last Day Played", "");
	}
}
