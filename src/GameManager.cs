/*
 * Keeps one manager alive across scenes. It tracks the current run's distance and direction,
 * reloads high scores and the day count on each level load, and counts days of use for
 * RateMeManager. ChangeScene and ReloadScene fade a screen sprite to fadeToColor and then load.
 * OnLevelWasLoaded resets per-level state and starts EnterScene to fade the sprite out. The
 * onSceneTransition flag blocks a second transition until the next level has loaded.
 */
using UnityEngine;
using System.Collections;
using System;
using GooglePlayGames;

public class GameManager : MonoBehaviour
{
    [SerializeField]
    private float highScoreLeft;
    [SerializeField]
    private float highScoreRight;
    [SerializeField]
    private float highScore;
    [SerializeField]
    private float currentScore;
    [SerializeField]
    private string rate;

    [SerializeField]
    private int daysUsed;
    [SerializeField]
    private int daysRemaining;
    [SerializeField]
    private int usage;    
    [SerializeField]
    private PlayerDirection scoreDirection;

    [SerializeField]
    private string lastDayPlayed;
    [SerializeField]
    private string lastDayPlayedRecorded;

    [SerializeField]
    public bool enableDOTA;

    public bool levelComplete;

    public bool gameOver;

    public int remainingJars;

    private static GameManager _instance;
    public int dayCount;

    #region Level Fade Variables

    private bool onSceneTransition;

    [SerializeField]
    private SpriteRenderer whiteScreen;

    [SerializeField]
    public Color fadeToColor;

    [SerializeField]
    public float transitionFadeOutTime = 0.25f;

    [SerializeField]
    public float transitionFadeInTime = 0.25f;

    [SerializeField]
    public string version = "1.0";

    #endregion

    #region Scene Variables

    public string NextLevel = "GameScene";

    #endregion

    void Awake()
    {
        DontDestroyOnLoad(transform.gameObject);
        // DontDestroyOnLoad runs first, so a tagged GameManager that a reloaded scene brings in
        // destroys itself before initializing, leaving the first instance in charge.
        if (GameObject.FindGameObjectsWithTag("GameManager").Length > 1)
        {
            Destroy(gameObject);
            return;
        }

        dayCount = ScoreManager.Day;

        PlayGamesPlatform.Activate();
        GameCenterSingleton.Instance.Initialize();

        RateMeManager.AddUsageCount();        
        // The first launch saves the install date, and with it the start of the reminder gap.
        if (PlayerPrefs.GetString("Install Date", "") == "")
        {
            RateMeManager.SetInstallDate(DateTime.Now.Date.ToString());
            RateMeManager.SetRateAttemptDate(DateTime.Now.Date.ToString());
        }
    }

    void OnLevelWasLoaded(int level)
    {
        // Time.time is scaled, so restoring normal speed keeps the fades, which measure it, from
        // stalling.
        Time.timeScale = 1;

        // Get HighScore
        highScoreLeft = ScoreManager.HighScoreLeft;
        highScoreRight = ScoreManager.HighScoreRight;
        highScore = ScoreManager.HighScore;
        levelComplete = false;
        gameOver = false;
        currentScore = 0;       
        
        rate = RateMeManager.GetRateGame();

        dayCount = ScoreManager.Day;

        string today = DateTime.Now.Date.ToString();
        lastDayPlayedRecorded = RateMeManager.GetLastDayPlayed();

        // When the stored day differs from today, the day is saved through RateMeManager and one
        // more usage is counted.
        if (lastDayPlayedRecorded != today)
        {
            RateMeManager.SetLastDayPlayed(today);
            lastDayPlayed = today;
            RateMeManager.AddUsageCount();            
        }

        onSceneTransition = false;
        StartCoroutine("EnterScene");        
    }
	
	#region Unity Overrides

    void OnEnable()
    {
        Jar.evWaterJarCollected += HandleevWaterJarCollected;
    }

    void OnDisable()
    {
		Jar.evWaterJarCollected -= HandleevWaterJarCollected;
    }
	#endregion	

    void HandleevWaterJarCollected(Jar jar)
    {
        // One less per collected jar; the count has no lower bound and is not reset on level load.
        remainingJars--;
    }

	#region Accessors

    public static GameManager Instance
    {
        get
        {
            if (null == _instance)
                _instance = GameObject.Find("GameManager").GetComponent<GameManager>();

            return _instance;
        }
    }

    public void SetCurrentScore(float score)
    {
        // Scores are signed: positive is the right side, negative the left. With currentScore 10,
        // −12.5 sets 12.5 and Left; a later 11 changes neither.
        if (Mathf.Abs(score) > currentScore)
        {
            currentScore = Mathf.Abs(score);
            scoreDirection = ((score > 0) ? PlayerDirection.Right : PlayerDirection.Left);
        }

        // Saves when the magnitude beats either side's record, passing the direction of this run's
        // best distance, not this call's sign.
        if (ScoreManager.HighScoreLeft < Mathf.Abs(score) || ScoreManager.HighScoreRight < Mathf.Abs(score))
        {
            ScoreManager.SaveScore(scoreDirection, Mathf.Abs(score));
        }
    }

    public float GetCurrentScore()
    {
        return currentScore;
    }

    public PlayerDirection GetScoreDirection()
    {
        return scoreDirection;
    }
    #endregion  
    IEnumerator SecondUpdate()
    {
        while (true)
        {
            yield return new WaitForSeconds(1);
            
        }
    }

    IEnumerator EnterScene()
    {
        float startTime = Time.time;
        float duration = transitionFadeInTime;


        Color c = fadeToColor;
        while (Time.time - startTime < duration)
        {
            float ease = Easing.ExpoEaseOut(Time.time - startTime, 0, 1, duration);
            c.a = 1 - ease;
            whiteScreen.color = c;

            yield return new WaitForEndOfFrame();
        }

        // The loop can end before the eased value reaches 1, so alpha is forced to zero.
        c.a = 0;
        whiteScreen.color = c;        
    }

    public void ChangeScene(string next)
    {
        // The flag is cleared only in OnLevelWasLoaded.
        if (onSceneTransition) return;

        onSceneTransition = true;
        StartCoroutine(ChangeSceneRoutine(next));        
    }

    public void ReloadScene()
    {
        if (onSceneTransition) return;

        onSceneTransition = true;
        StartCoroutine(ReloadSceneRoutine());
    }

    IEnumerator ChangeSceneRoutine(string next)
    {
        // The requested scene is only stored; the load below always goes to LoadingScene.
        NextLevel = next;

        float startTime = Time.time;
        float duration = transitionFadeOutTime;


        Color c = fadeToColor;
        while (Time.time - startTime < duration)
        {
            float ease = Easing.ExpoEaseOut(Time.time - startTime, 0, 1, duration);
            c.a = ease;
            whiteScreen.color = c;

            yield return new WaitForEndOfFrame();
        }

        whiteScreen.color = fadeToColor;


        Application.LoadLevel("LoadingScene");
    }

    IEnumerator ReloadSceneRoutine()
    {
        float startTime = Time.time;
        float duration = transitionFadeOutTime;
        Color c = fadeToColor;
        while (Time.time - startTime < duration)
        {
            float ease = Easing.ExpoEaseOut(Time.time - startTime, 0, 1, duration);
            c.a = ease;
            whiteScreen.color = c;

            yield return new WaitForEndOfFrame();
        }

        whiteScreen.color = fadeToColor;
        // Reloading by build index still fires OnLevelWasLoaded, so the fade-in runs as after any
        // load.
        Application.LoadLevel(Application.loadedLevel);
    }
}
