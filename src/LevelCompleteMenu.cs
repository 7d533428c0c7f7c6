/*
 * Shows the end-of-day window once rewards finish on a completed level. The tutorial day resets
 * the scores and saves the remaining life for both directions. Later days save the distance plus
 * life bonus, report it when it reaches the high score, and animate it. `ScoreRoutine` counts the
 * distance up, then counts the bonus up while draining life, then moves the bonus into the
 * distance.
 */
using UnityEngine;
using System.Collections;

public class LevelCompleteMenu : MonoBehaviour 
{
	[SerializeField]
	private TextMesh score;
	[SerializeField]
	private TextMesh gameover;
	[SerializeField]
	private TextMesh newRecord;
	[SerializeField]
	private TextMesh bonusScore;
	[SerializeField]
	private GameObject window;

	private float scoreValue;
	private float bonusScoreValue;
	private PlayerDirection scoreDirection;

	private Color col;

	public void DisplayWindow()
	{
		GUIButton.FindButton("Pause").gameObject.SetActive(false);//hack
		window.SetActive(true);
		if(ScoreManager.Day == 1)
		{
			ScoreManager.ResetScore();
			ScoreManager.SaveScore(PlayerDirection.Left, Player.Instance.GetCurrentLife());
			ScoreManager.SaveScore(PlayerDirection.Right, Player.Instance.GetCurrentLife());
			gameover.text = "Tutorial Completed.";
			score.text = string.Empty;
			bonusScore.text = string.Empty;
			newRecord.text = "You are now ready!";
		}
		else
		{
			scoreValue = GameManager.Instance.GetCurrentScore();
			PlayerDirection direction = GameManager.Instance.GetScoreDirection();
			scoreDirection = direction;
			score.text = ((direction == PlayerDirection.Left)? "West" : "East") + " 0.00 m";
			
			bonusScoreValue =Player.Instance.GetCurrentLife();
			bonusScore.text = "+ 0.00";
			
			if((scoreValue + bonusScoreValue) < ScoreManager.HighScore)
			{
				newRecord.gameObject.SetActive(false);//hack
			}
			else
			{
				GameCenterSingleton.Instance.ReportScore(scoreValue + bonusScoreValue, "bestDistanceLeaderboardID");
			}
			// `dayCount` was incremented on entering the house, so the finished day is one less.
			int day = GameManager.Instance.dayCount-1;
			gameover.text = "Day " + (day) + " Completed.";
			
			ScoreManager.SaveScore(direction, scoreValue + bonusScoreValue);
			// Scaled to hundredths so the integer loops in `ScoreRoutine` step in units of 0.01.
			// For example, 12.34 becomes 1234.
			scoreValue *= 100f;
			bonusScoreValue *=100;
			StartCoroutine("ScoreRoutine");
		}
	}

	/// <summary>
	/// Steps by the place value of `start`'s leading digit, jumping to the next place once the
	/// remaining gap is a multiple of it. Tracing from 1 to 1234 gives 1, 2, 3, 4, 14, 24, 34, 134,
	/// 234, 1234, and the next step, 11234, ends the loop.
	/// </summary>
	public static int TickByDigitsPlace(int start, int finish)
	{
		int numdigits = Mathf.FloorToInt(Mathf.Log10(start));
		int unit = (int)Mathf.Pow(10,numdigits);
		if((finish - start)%(unit * 10) == 0)
		{
			return start + unit*10;
		}
		return start + unit;
	}
	
	int GetSumOfDigits(float number)
	{
		// Adds the digits of the value formatted with two decimals, skipping the point. For
		// example, 1234 formats as "1234.00" and sums to 10.
		string str = number.ToString("0.00");
		int sum = 0;
		for(int i = 0; i < str.Length;i++)
		{
			if(str[i] != '.')
			{
				sum += (str[i] - '0');
			}
		}
		return sum;
	}

	IEnumerator ScoreRoutine()
	{
		yield return new WaitForSeconds(0.5f);
		float maxSeconds = 3f;
		float scoreTickTime = 0.2f;
		float counter = scoreValue;
		
		// Above 30 hundredths, the tick is 3 seconds divided by the scaled score, for example
		// 0.003 seconds for 1000. Otherwise it is 0.2 seconds. All three loops use this tick.
		float tick = counter > 30? maxSeconds/counter : scoreTickTime;
		for(int i = 1; i <= scoreValue; i = TickByDigitsPlace(i,(int)scoreValue))
		{
			score.text = ((scoreDirection == PlayerDirection.Left) ? "West " : "East ")+(i/100f).ToString("0.00") +" m";
			yield return new WaitForSeconds(tick);
		}
		yield return new WaitForSeconds(0.5f);
		int sum = GetSumOfDigits(bonusScoreValue);
		
		// For 1234, both the digit sum and the step count above are 10, so the life is drained in
		// equal parts across the bonus steps.
		float deltaLife = Player.Instance.GetCurrentLife()/sum;
		for(int i = 1; i <= bonusScoreValue; i = TickByDigitsPlace(i,(int)bonusScoreValue))
		{
			bonusScore.text = "+ "+(i/100f).ToString("0.00");
			Player.Instance.DeductLife(deltaLife);
			yield return new WaitForSeconds(tick);
		}
		
		yield return new WaitForSeconds(0.5f);
		
		for(int i = 1; i <= bonusScoreValue; i = TickByDigitsPlace(i,(int)bonusScoreValue))
		{
			score.text = (scoreValue/100f+i/100f).ToString("0.00") +" m";
			bonusScore.text = "+ "+(bonusScoreValue/100f-i/100f).ToString("0.00");
			yield return new WaitForSeconds(tick);
		}
		
		bonusScore.gameObject.SetActive(false);
	}

	// Use this for initialization
	void Start () 
	{
		col = newRecord.color;
		window.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(window.activeSelf && newRecord.gameObject.activeSelf)
		{
			// The alpha follows a sine with a one-second period, making the new-record text pulse.
			col.a = Mathf.Sin(Mathf.PI*2f*Time.time);
			newRecord.color = col;
		}
	}
	
	void OnEnable()
	{
		GUIButton.ButtonReleased += HandleButtonReleased;
		RewardsManager.evRewardsComplete += HandleevRewardsComplete;
	}
	
	void OnDisable()
	{
		GUIButton.ButtonReleased -= HandleButtonReleased;
		RewardsManager.evRewardsComplete -= HandleevRewardsComplete;
	}

	void HandleevRewardsComplete ()
	{
		if(GameManager.Instance.levelComplete)
		{
			DisplayWindow();
		}
	}

	void HandleButtonReleased (string name)
	{
		if(name == "Level Complete Menu")
		{
			// Time is restored to normal speed before either scene change.
			Time.timeScale = 1;
			GameManager.Instance.ChangeScene("MenuScene");
		}
		else if(name == "Level Complete Next")
		{
			Time.timeScale = 1;
			// "Next" from the tutorial goes to `GameScene`; otherwise the current scene is
			// reloaded for the next day.
			if(Application.loadedLevelName == "TutorialScene")
				GameManager.Instance.ChangeScene("GameScene");
			else
				GameManager.Instance.ReloadScene();
		}
	}
}
