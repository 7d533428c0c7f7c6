/*
 * Drives the in-game pause menu: the pause and play buttons swap visibility, the other buttons
 * show only while paused, and pausing sets Time.timeScale to 0. Button presses arrive by name
 * through GUIButton.ButtonReleased. After each resume, another pause is blocked for 0.2 s. The app
 * going to the background also pauses the game.
 */
using UnityEngine;
using System.Collections;

public class PauseMenu : MonoBehaviour 
{
	static PauseMenu _instance;

	[SerializeField]
	GameObject pauseButton;
	
	[SerializeField]
	GameObject playButton;
	
	[SerializeField]
	GameObject otherButtons;
	
	[SerializeField]
	TextMesh dayText;

	public static PauseMenu Instance
	{
		get
		{
			if(_instance == null)
			{
				// Found lazily on first access and cached in _instance.
				_instance = FindObjectOfType<PauseMenu>().GetComponent<PauseMenu>();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Cleared by Pause and set again 0.2 s after Play, so a second press during a pause or right
	/// after resuming is ignored.
	/// </summary>
	bool allowPausing;
	
	public bool paused;

	// Use this for initialization
	void Start () 
	{
		pauseButton.SetActive(true);
		playButton.SetActive(false);
		otherButtons.SetActive(false);

		dayText.text = "Day " + GameManager.Instance.dayCount;

		Play();
		
		allowPausing = true;
	}
	
	// Update is called once per frame
	void Update () 
	{
		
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
		if(name == "Pause")
		{
			Pause();
		}
		else if(name == "Resume")
		{
			Play();
		}
		else if(name == "Menu")
		{
			pauseButton.SetActive(true);
			playButton.SetActive(false);
			// Time is restored before leaving, since the pause left timeScale at 0.
			Time.timeScale = 1f;
			GameManager.Instance.ChangeScene("MenuScene");
		}
		else if(name == "Reset")
		{
			Time.timeScale = 1f;
			GameManager.Instance.ReloadScene();
		}
	}
	
	public void Pause()
	{
		if(!allowPausing)
			return;
		// No pause after the game is over or the level is complete.
		if(GameManager.Instance.gameOver || GameManager.Instance.levelComplete)
			return;

		allowPausing = false;
		paused = true;
		
		pauseButton.SetActive(false);
		playButton.SetActive(true);
		
		// Freezing time stops scaled-time motion and coroutines while the menu is open.
		Time.timeScale = 0f;
		otherButtons.SetActive(true);
	}
	
	IEnumerator allowPause()
	{
		yield return new WaitForSeconds(0.2f);
		
		allowPausing = true;
	}
	
	public void Play()
	{
		paused = false;
		Time.timeScale = 1f;
		
		pauseButton.SetActive(true);
		playButton.SetActive(false);
		
		otherButtons.SetActive(false);
		
		StartCoroutine("allowPause");
	}
	
	void OnApplicationPause (bool _paused)
	{
		// A game already paused by the player stays paused when the app returns. Only a game that
		// was running is resumed.
		if(_paused && !paused)
		{
			Pause();
		}
		else if(!_paused && !paused)
		{
			Play();
		}
	}
}
