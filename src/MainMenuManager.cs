/*
 * Runs the main menu as one root object that slides between panels: x 0 is the main panel, x -16
 * options, x -35 the reset confirmation, and options shifted up by about 11 shows the credits.
 * Button presses arrive through the GUIButton.ButtonReleased event and are dispatched by name to
 * toggles or slide coroutines. Those coroutines share the OnTransition flag, so a press during a
 * slide is dropped. CheckDota swaps the normal root for a special-day root on one fixed day of the
 * year, and the power-up ring shows only unlocked power-ups and spins forever.
 */
using UnityEngine;
using System.Collections;

public class MainMenuManager : MonoBehaviour
{
	[SerializeField]
	Transform mainObject;
	
	[SerializeField]
	Sprite bgmOn;
	[SerializeField]
	Sprite bgmOff;
	
	[SerializeField]
	Sprite sfxOn;
	[SerializeField]
	Sprite sfxOff;

	[SerializeField]
	GUIButton SFX;

	[SerializeField]
	GUIButton BGM;
	
	[SerializeField]
	TextMesh day;
	[SerializeField]
	TextMesh distance;
	
	[SerializeField]
	Transform Aquaria, Jar;
	
	[SerializeField]
	Transform wings;
	
	[SerializeField]
	Transform lineUp;
	[SerializeField]
	Transform lineDown;
	
	Vector3 aquariaPos;
	Vector3 jarPos;

	[SerializeField]
	GameObject DOTAObj;
	[SerializeField]
	GameObject MainObj;
	[SerializeField]
	GameObject DOTABG;
	
	[SerializeField]
	Transform dotaYes;
	[SerializeField]
	Transform dotaNo;
	
	[SerializeField]
	ParticleSystem petals;
	
	bool DOTAPlayStarted;
	
	/// <summary>
	/// True while any slide coroutine is moving mainObject; every show and hide routine returns at
	/// once while it is set.
	/// </summary>
	bool OnTransition = false;
	
	bool OptionsDisplayed = false;
	
	// Options
	[SerializeField]
	GUIButton optionsButton;
	
	bool ConfirmResetDisplayed = false;
	
	// Credits
	[SerializeField]
	Transform credits;
	
	[SerializeField]
	Transform creditsDota;
	[SerializeField]
	Transform creditsNormal;
	
	[SerializeField]
	SpriteRenderer grad;
	
	// Powerup ring
	[SerializeField]
	Transform powerups;
	
	/// <summary>
	/// Reused each frame by Update to build offsets without allocating a new vector.
	/// </summary>
	Vector3 temp = Vector3.zero;
	
	void Start()
	{
		GUIElementFixer.FixCameraSize(5f);
		
		StartCoroutine("DropletRoutine");
		
		// Restores normal time so the Time.time-driven animation and WaitForSeconds here run at
		// full speed whatever scale the previous scene left.
		Time.timeScale = 1f;

		if(SFXManager.IsOn())
			SFX.transform.GetComponent<SpriteRenderer>().sprite = sfxOn;
		else
			SFX.transform.GetComponent<SpriteRenderer>().sprite = sfxOff;
		
		if(BGMManager.IsOn())
			BGM.transform.GetComponent<SpriteRenderer>().sprite = bgmOn;
		else
			BGM.transform.GetComponent<SpriteRenderer>().sprite = bgmOff;
		
		day.text = "Day " + ScoreManager.Day;
		distance.text = ScoreManager.HighScore.ToString("0.00") + " m";
		
		// Rest positions are captured once so Update can add a bob offset to them instead of
		// drifting.
		aquariaPos = Aquaria.transform.localPosition;
		jarPos = Jar.transform.localPosition;
		
		// DOTA Time!
		CheckDota();
		
		InitPowerupRing();
	}
	
	/// <summary>
	/// Rechecks the date when the app returns to the foreground, since the day can change while it
	/// is in the background.
	/// </summary>
	void OnApplicationPause(bool pause)
	{
		if(!pause)
		{
			CheckDota();
		}
	}
	
	void CheckDota()
	{
		if(System.DateTime.Now.Month == 8)
		{
			if(System.DateTime.Now.Day == 27)
			{
				// On the special day a player with no saved day is moved to day 1, so the Start
				// button goes to GameScene rather than the tutorial.
				if(ScoreManager.Day <= 0)
				{
					ScoreManager.SaveDay(1);
					GameManager.Instance.dayCount = 1;
				}
				
				GameManager.Instance.enableDOTA = true;
				MainObj.SetActive(false);
				DOTAObj.SetActive(true);
				DOTABG.SetActive(true);
			}
			else
			{
				GameManager.Instance.enableDOTA = false;
				MainObj.SetActive(true);
				DOTAObj.SetActive(false);
				DOTABG.SetActive(false);
			}
		}
		else
		{
			GameManager.Instance.enableDOTA = false;
			MainObj.SetActive(true);
			DOTAObj.SetActive(false);
			DOTABG.SetActive(false);
		}
	}
	
	void Update()
	{
		temp = Vector3.zero;
		// Bobs by 0.3 at 0.2 Hz, one full cycle every 5 s.
		temp.y = 0.3f * Mathf.Sin((2f * Mathf.PI) * 0.2f * Time.time);
		Aquaria.localPosition = aquariaPos + temp;
		
		// Bobs by 0.15 at 0.5 Hz, a 2 s cycle; cosine puts it out of step with the sine motion
		// above.
		temp.y = 0.15f * Mathf.Cos((2f * Mathf.PI) * 0.5f * Time.time);
		Jar.localPosition = jarPos + temp;
		
		temp = Vector3.zero;
		// Tilts the wings about the x axis between -10 and +10 degrees on the same 5 s cycle.
		temp.x = -10f * Mathf.Sin((2f * Mathf.PI) * 0.2f * Time.time);
		
		wings.eulerAngles = temp;
		
		temp.x = -1.94f;
		temp.z = -5.3f;
		// The two special-day buttons bob on sine and cosine, a quarter cycle apart, around y -2.6
		// at fixed x and z.
		temp.y = -2.6f + 0.3f * Mathf.Sin((2f * Mathf.PI) * 0.2f * Time.time);
		dotaYes.localPosition = temp;
		temp.x = 2.5f;
		temp.z = 0f;
		temp.y = -2.6f + 0.3f * Mathf.Cos((2f * Mathf.PI) * 0.2f * Time.time);
		
		dotaNo.localPosition = temp;
	}

	IEnumerator DropletRoutine()
	{
		while(true)
		{
			// Integer Random.Range excludes the upper bound, so r is 0 or 1 and picks one of two
			// drop clips, each played at a random pitch between 0.7 and 1.3.
			int r = Random.Range(0, 2);
			SFXManager.Instance.PlayClipWithPitch("drop" + ((r==0) ? "1" : "2"), Random.Range(0.7f, 1.3f));
			
			yield return new WaitForSeconds(1f);
		}
	}

	void OnEnable()
	{
		// Subscribing in OnEnable and removing in OnDisable keeps a disabled or destroyed menu
		// from receiving button events.
		GUIButton.ButtonReleased += HandleButtonClicked;
	}
	void OnDisable()
	{
		GUIButton.ButtonReleased -= HandleButtonClicked;
	}
	void HandleButtonClicked (string name)
	{
		if(name == "Start")
		{
			// A saved day above zero means the tutorial is done, so play goes straight to
			// GameScene.
			if(ScoreManager.Day > 0)
				GameManager.Instance.ChangeScene("GameScene");
			else
				GameManager.Instance.ChangeScene("TutorialScene");
		}
		else if(name == "Options")
		{
			// OptionsDisplayed turns true as soon as the show slide starts, so a press during that
			// slide picks hide, which the OnTransition guard then drops.
			if(!OptionsDisplayed)
			{
				StartCoroutine("ShowOptionsRoutine");
			}
			else
			{
				StartCoroutine("HideOptionsRoutine");
			}
		}
		else if(name == "SFX")
		{
			ToggleSFX();
		}
		else if(name == "BGM")
		{
			ToggleBGM();
		}
		else if(name == "Reset")
		{
			if(!ConfirmResetDisplayed)
			{
				StartCoroutine("ShowResetRoutine");
			}
			else
			{
				StartCoroutine("HideResetRoutine");
			}
		}
		else if(name == "No")
		{
			StartCoroutine("HideResetRoutine");
		}
		else if(name == "Yes")
		{
			// PlayerPrefs.DeleteAll wipes every key, so the rate-prompt values are read first and
			// written back afterwards. Any rating state other than "Done" comes back as "Later",
			// and the "Gemini" key is set to "Unlocked" only when it was "Done".
			string installdate = RateMeManager.GetInstallDate();
			int usageCount = RateMeManager.GetUsageCount();
			string rateAttemptDate = RateMeManager.GetRateAttemptDate();
			string rateGame = RateMeManager.GetRateGame();
			
			PlayerPrefs.DeleteAll();
			
			RateMeManager.SetInstallDate(installdate);
			RateMeManager.SetUsageCount(usageCount);
			RateMeManager.SetRateAttemptDate(rateAttemptDate);
			RateMeManager.SetRateGame((rateGame == "Done") ? "Done" : "Later");
			
			PlayerPrefs.SetString("Gemini", (rateGame == "Done") ? "Unlocked" : "Locked");
			
			GameCenterSingleton.Instance.ResetAchievements();
			
			// Labels are refreshed from ScoreManager after the wipe, so they show whatever it now
			// reports.
			day.text = "Day " + ScoreManager.Day;
			distance.text = ScoreManager.HighScore.ToString("0.00") + " m";
			
			StartCoroutine("HideResetRoutine");
			
			// GameManager.Instance is touched only when a GameManager object exists, keeping its
			// cached day count in step with the wiped prefs.
			if(GameObject.Find("GameManager") != null)
			{
				GameManager.Instance.dayCount = 0;
			}
		}
		else if(name == "Leaderboards")
		{
			GameCenterSingleton.Instance.ShowLeaderboardUI();
		}
		else if(name == "Achievements")
		{
			GameCenterSingleton.Instance.ShowAchievementUI();
		}
		else if(name == "DOTA Yes")
		{
			StartCoroutine("DOTAPlayRoutine");
		}
		else if(name == "DOTA No")
		{
			GUIButton obj = GUIButton.FindButton("DOTA No");
			// Each press shrinks the button's parent to 80%; three presses leave it at 0.8³ =
			// 0.512 of its size.
			obj.transform.parent.localScale = obj.transform.parent.localScale * 0.8f;
		}
		else if(name == "Credits")
		{
			StartCoroutine("ShowCreditsRoutine");
		}
		else if(name == "Hide Credits")
		{
			StartCoroutine("HideCreditsRoutine");
		}
	}
	
	IEnumerator DOTAPlayRoutine()
	{
		// Guards against repeat presses during the one-second petal effect starting the scene
		// change twice.
		if(DOTAPlayStarted)
			yield break;
		
		DOTAPlayStarted = true;
		
		petals.Play();
		
		yield return new WaitForSeconds(1f);
		
		GameManager.Instance.ChangeScene("GameScene");
	}
	
	IEnumerator ShowOptionsRoutine()
	{
		if(OnTransition)
		{
			yield break;
		}
		
		Vector3 borderUpPos = lineUp.localPosition;
		borderUpPos.z = -60f;
		float borderUpStart = 5.5f;
		float borderUpEnd = 3.5f;
		
		Vector3 borderDownPos = lineUp.localPosition;
		borderDownPos.z = -60f;
		float borderDownStart = -2.25f;
		float borderDownEnd = -0.7f;
		
		// Detached during the slide so the options button stays put while mainObject moves, then
		// re-parented at the end.
		optionsButton.transform.parent = null;
		
		OnTransition = true;
		OptionsDisplayed = true;
		
		float startTime = Time.time;
		float duration = 0.5f;
		while(Time.time - startTime <= duration)
		{	
			float ease = Easing.ExpoEaseInOut(Time.time - startTime, 0f, 1f, duration);
			
			Vector3 finalPos = Vector3.zero;
		
			// ease runs from 0 to 1, so the root slides from x 0 to -16 while the top border moves
			// from y 5.5 to 3.5 and the bottom border from -2.25 to -0.7.
			finalPos.x = -16f * ease;
			mainObject.transform.position = finalPos;
			
			borderUpPos.y = ease*(borderUpEnd - borderUpStart) + borderUpStart;
			lineUp.localPosition = borderUpPos;
			borderDownPos.y = ease*(borderDownEnd - borderDownStart) + borderDownStart;
			lineDown.localPosition = borderDownPos;
			
			yield return new WaitForEndOfFrame();
		}
		
		OnTransition = false;
		optionsButton.transform.parent = mainObject;
	}
	IEnumerator HideOptionsRoutine()
	{
		if(OnTransition)
		{
			yield break;
		}
		
		Vector3 borderUpPos = lineUp.localPosition;
		borderUpPos.z = -60f;
		float borderUpStart = 3.5f;
		float borderUpEnd = 5.5f;
		
		Vector3 borderDownPos = lineUp.localPosition;
		borderDownPos.z = -60f;
		float borderDownStart = -0.7f;
		float borderDownEnd = -2.25f;
		
		OnTransition = true;
		
		optionsButton.transform.parent = null;
		
		float startTime = Time.time;
		float duration = 0.5f;
		while(Time.time - startTime <= duration)
		{	
			float ease = Easing.ExpoEaseInOut(Time.time - startTime, 0f, 1f, duration);
			
			Vector3 finalPos = Vector3.zero;
		
			// Mirror of the show slide: x goes from -16 back to 0 and both borders return to their
			// hidden heights.
			finalPos.x = -16f * (1f - ease);
			mainObject.transform.position = finalPos;
			
			borderUpPos.y = ease*(borderUpEnd - borderUpStart) + borderUpStart;
			lineUp.localPosition = borderUpPos;
			borderDownPos.y = ease*(borderDownEnd - borderDownStart) + borderDownStart;
			lineDown.localPosition = borderDownPos;
			
			yield return new WaitForEndOfFrame();
		}
		
		OnTransition = false;
		OptionsDisplayed = false;
		
		optionsButton.transform.parent = mainObject.transform;
	}

	void ToggleSFX()
	{
		if(SFXManager.IsOn())
		{
			SFXManager.SetOn(false);
			SFX.transform.GetComponent<SpriteRenderer>().sprite = sfxOff;
		}
		else
		{
			SFXManager.SetOn(true);
			SFX.transform.GetComponent<SpriteRenderer>().sprite = sfxOn;
		}
	}
	
	void ToggleBGM()
	{
		if(BGMManager.IsOn())
		{
			BGMManager.Instance.SetOn(false);
			BGM.transform.GetComponent<SpriteRenderer>().sprite = bgmOff;
		}
		else
		{
			BGMManager.Instance.SetOn(true);
			BGM.transform.GetComponent<SpriteRenderer>().sprite = bgmOn;
		}
	}
	
	IEnumerator ShowResetRoutine()
	{
		if(OnTransition)
		{
			yield break;
		}
		
		OnTransition = true;
		
		ConfirmResetDisplayed = true;
		
		float startTime = Time.time;
		float duration = 0.5f;
		while(Time.time - startTime <= duration)
		{	
			float ease = Easing.ExpoEaseInOut(Time.time - startTime, 0f, 1f, duration);
			
			Vector3 finalPos = Vector3.zero;
		
			// Slides from the options panel at x -16 by a further 19 to -35.
			finalPos.x = -16f -19f * ease;
			mainObject.transform.position = finalPos;
		
			yield return new WaitForEndOfFrame();
		}
		
		OnTransition = false;
	}
	IEnumerator HideResetRoutine()
	{
		if(OnTransition)
		{
			yield break;
		}
		
		OnTransition = true;
		
		float startTime = Time.time;
		float duration = 0.5f;
		while(Time.time - startTime <= duration)
		{	
			float ease = Easing.ExpoEaseInOut(Time.time - startTime, 0f, 1f, duration);
			
			Vector3 finalPos = Vector3.zero;
		
			// Runs from -35 back to -16, the options panel.
			finalPos.x = -35f + 19f * ease;
			mainObject.transform.position = finalPos;
		
			yield return new WaitForEndOfFrame();
		}
		
		OnTransition = false;
		ConfirmResetDisplayed = false;
	}
	
	IEnumerator ShowCreditsRoutine()
	{
		if(OnTransition)
		{
			yield break;
		}
		
		if(GameManager.Instance.enableDOTA)
		{
			creditsNormal.gameObject.SetActive(false);
			creditsDota.gameObject.SetActive(true);
		}
		else
		{
			creditsDota.gameObject.SetActive(false);
			creditsNormal.gameObject.SetActive(true);
		}
		
		OnTransition = true;
		
		// The credits block is reset to its start position on every show, so a second viewing
		// scrolls from the bottom again.
		credits.transform.localPosition = new Vector3(16.1f, -9f, 0.75f);
		
		float startTime = Time.time;
		float duration = 0.5f;
		
		Vector3 finalPos = Vector3.zero;
		finalPos.x = -16f;
		while(Time.time - startTime <= duration)
		{	
			float ease = Easing.ExpoEaseInOut(Time.time - startTime, 0f, 1f, duration);
		
			// The root stays at x -16 and rises from y 0 to 11 to reveal the credits.
			finalPos.y = 11f * ease;
			mainObject.transform.position = finalPos;
		
			yield return new WaitForEndOfFrame();
		}
		
		// OnTransition clears before the long scroll, so Hide Credits can be pressed while the
		// credits are still moving.
		OnTransition = false;
		
		grad.enabled = true;
		
		yield return new WaitForSeconds(2f);
		
		startTime = Time.time;
		
		Vector3 creditsStartPos = new Vector3(16.1f, -9f, 0.75f);

		finalPos = creditsStartPos;
		
		duration = 50f;
		
		while(Time.time - startTime <= duration)
		{	
			float ease = Easing.Linear(Time.time - startTime, 0f, 1f, duration);
			
			// Scrolls 35 units over 50 s, 0.7 units per second, using linear easing.
			finalPos.y = creditsStartPos.y + (35f) * ease;
			
			credits.transform.localPosition = finalPos;
		
			yield return new WaitForEndOfFrame();
		}
	}
	IEnumerator HideCreditsRoutine()
	{
		if(OnTransition)
		{
			yield break;
		}
		
		// The show routine was started by name, so it can be stopped by name here, ending the
		// scroll at its current position.
		StopCoroutine("ShowCreditsRoutine");
		
		creditsNormal.gameObject.SetActive(false);
		creditsDota.gameObject.SetActive(false);
		
		OnTransition = true;
		
		float startTime = Time.time;
		float duration = 0.5f;
		
		Vector3 finalPos = Vector3.zero;
		finalPos.x = -16f;
		
		grad.enabled = false;
		
		while(Time.time - startTime <= duration)
		{	
			float ease = Easing.ExpoEaseInOut(Time.time - startTime, 0f, 1f, duration);
		
			// Moves the root from y 11 down to 0 while keeping x at -16, back to the options
			// panel.
			finalPos.y = 11f * (1f - ease);
			mainObject.transform.position = finalPos;
		
			yield return new WaitForEndOfFrame();
		}
		
		OnTransition = false;
	}
	
	void InitPowerupRing()
	{
		int count = 7;
		// Slots are 30 degrees apart on a radius of 3; the seven used span 0 to 180 degrees. For
		// example, i = 3 gives 90 degrees, so that child sits at (0, 3).
		float angleDiff = 360/12;
		
		for(int i = 0; i < count; i++)
		{
			float angle = angleDiff * i * Mathf.Deg2Rad;
			float x = 3.0f * Mathf.Cos(angle);
			float y = 3.0f * Mathf.Sin(angle);
			
			Transform child = powerups.GetChild(i);
			
			child.localPosition = new Vector3(x, y, 0f);
			
			// Unlock state is looked up by each child's GameObject name, so the first seven
			// children must carry the power-up names.
			if(!PowerUpManager.IsUnlocked(child.gameObject.name))
			{
				child.gameObject.SetActive(false);
			}
		}
		
		StartCoroutine("RotatePowerupsRoutine");
	}
	
	IEnumerator RotatePowerupsRoutine()
	{
		Vector3 rot = new Vector3(0f, 0f, 1f);
		while(true)
		{
			// Turns one degree about z per frame, so the spin speed follows the frame rate.
			powerups.Rotate(rot);
			yield return new WaitForEndOfFrame();
		}
	}
}
