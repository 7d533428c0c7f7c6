/*
 * Shows the game-over window when RewardsManager reports completion and the level was not
 * completed. DisplayWindow hides the pause button, saves the score, labels the failed day and
 * starts ScoreRoutine, which counts the shown distance up in hundredths of a metre. Releasing
 * "Game Over Menu" or "Game Over Reset" restores normal time and asks GameManager for the menu or
 * a reload.
 */
using UnityEngine;
using System.Collections;

public class GameOverMenu : MonoBehaviour 
{
    #region Public Variables

    [SerializeField]
    private TextMesh score;
    [SerializeField]
    private TextMesh gameover;
    [SerializeField]
    private TextMesh newRecord;
    [SerializeField]
    private GameObject window;

    float scoreValue;
    PlayerDirection scoreDirection;
    Color col;
    #endregion

    public GameOverMenu() { }

    public void DisplayWindow()
    {
        GUIButton pause = GUIButton.FindButton("Pause");
        pause.gameObject.SetActive(false);

        window.SetActive(true);
        #region Score Calculation
        scoreValue = GameManager.Instance.GetCurrentScore();
        scoreDirection = GameManager.Instance.GetScoreDirection();

        score.text = ((scoreDirection == PlayerDirection.Left) ? "West" : "East") + " 0.00 m";

        ScoreManager.SaveScore(scoreDirection, scoreValue);
        // A distance equal to the high score still counts as a record and is reported.
        if (scoreValue < ScoreManager.HighScore)
            newRecord.gameObject.SetActive(false);
        else
            GameCenterSingleton.Instance.ReportScore(scoreValue, "bestDistanceLeaderboardID");

        int day = GameManager.Instance.dayCount;

        gameover.text = "Day " + day + " Failed.";

        // Converted to hundredths so the counter steps in whole numbers: 12.34 m becomes 1234,
        // shown as i / 100.
        scoreValue *= 100;

        StartCoroutine("ScoreRoutine");
        #endregion
    }

    IEnumerator ScoreRoutine()
    {
        yield return new WaitForSeconds(0.5f);

        float maxSeconds = 3f;
        float scoreTickTime = 0.2f;

        float counter = scoreValue;
        // Above 30 the wait per step is 3 s ÷ count, e.g. 3 / 1234 ≈ 0.0024 s; smaller scores step
        // every 0.2 s.
        float tick = (counter > 30) ? maxSeconds / counter : scoreTickTime;
        int i = 1;
        while (i <= scoreValue)
        {
            score.text = ((scoreDirection == PlayerDirection.Left) ? "West " : "East ") + (i / 100.0f).ToString("0.00") + " m";
            yield return new WaitForSeconds(tick);
            i = LevelCompleteMenu.TickByDigitsPlace(i, (int)scoreValue);
        }
    }
    #region Unity Functions

    void Start()
    {
        col = newRecord.color;
        window.SetActive(false);
    }

    void Update()
    {
        if (window.activeSelf && newRecord.gameObject.activeSelf)
        {
            // One sine cycle per second makes the record label blink.
            col.a = Mathf.Sin(2 * Mathf.PI * Time.time);
            newRecord.color = col;
        }
    }
    #endregion

    #region Listening/Call Backs

    void OnEnable()
    {
        GUIButton.ButtonReleased += HandleButtonReleased;
        RewardsManager.evRewardsComplete +=HandleevRewardsComplete;
    }

    void OnDisable()
    {
        GUIButton.ButtonReleased -= HandleButtonReleased;
        RewardsManager.evRewardsComplete -= HandleevRewardsComplete;     
    }

    void HandleevRewardsComplete()
    {
        if (!GameManager.Instance.levelComplete)
        {
            DisplayWindow();
        }
    }

    void HandleButtonReleased(string name)
    {
        if (name == "Game Over Menu")
        {
            // Time.time stops at timeScale 0, and GameManager's fades measure it, so speed is
            // restored first.
            Time.timeScale = 1.0f;
            GameManager.Instance.ChangeScene("MenuScene");
        }
        else if (name == "Game Over Reset")
        {
            Time.timeScale = 1.0f;
            GameManager.Instance.ReloadScene();
        }
    }

    #endregion
}
