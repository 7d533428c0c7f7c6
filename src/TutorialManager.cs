/*
 * Runs a scripted tutorial as a chain of eTutorialTask steps that are checked every frame. Update
 * asks CheckCompleted and CheckFailed about the current task. On success it plays a word animation
 * and NextTask moves to the next step and turns on that step's UI. On failure FailRoutine fades to
 * black, puts the player at the task's spawn point, refills life and fades back in. Event handlers
 * subscribed in OnEnable feed jar pickups and collisions into the flags and counters these checks
 * read, and instruction text changes go through ChangeTextRoutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TutorialManager:MonoBehaviour
{
	static TutorialManager _instance;
	/// <summary>
	/// Found by the object name "TutorialManager" on first access and then cached, so the scene
	/// needs an active object with exactly that name carrying this component.
	/// </summary>
	public static TutorialManager Instance{
		get{ 
				if(_instance == null)
					_instance = GameObject.Find("TutorialManager").GetComponent<TutorialManager>();
				return _instance;
		}
	}

	[SerializeField] TextMesh textStatic = null;
	[SerializeField] TextMesh textDynamic= null;
	/// <summary>
	/// The current step. Start resets it to TapToJump and NextTask adds one to it, so the enum's
	/// declaration order is the tutorial order and its int value indexes checks.
	/// </summary>
	[SerializeField] eTutorialTask task = eTutorialTask.TapToJump;
	[SerializeField] Transform tutorial1Jar = null;
	[SerializeField] Transform tutorial2Jar = null;
	[SerializeField] Transform tutorial3JarE= null;
	[SerializeField] Jar tutorial3JarF = null;
	[SerializeField] Jar tutorial4Jar1 = null;
	[SerializeField] Jar tutorial4Jar2 = null;
	[SerializeField] Jar tutorial4Jar3 = null;
	[SerializeField] Jar tutorial5Jar1 = null;
	[SerializeField] Jar tutorial5Jar2 = null;
	[SerializeField] Jar tutorial5Jar3 = null;
	[SerializeField] Jar tutorial6Jar1 = null;
	[SerializeField] Jar tutorial6Jar2 = null;
	[SerializeField] Jar tutorial6Jar3 = null;
	[SerializeField]List<string> positiveWords = null;
	[SerializeField] GameObject dontJumpText = null;
	bool collectWaterTaskComplete = false;
	bool followArrowTaskComplete = false;
	[SerializeField]List<SpawnPoints> spawnPoints = null;
	/// <summary>
	/// Copied from Time.timeScale on every Update; this class only writes it.
	/// </summary>
	[SerializeField] float timeScale = -1.0f;
	[SerializeField] SpriteRenderer black = null;
	[SerializeField] WaterIndicatorTutorial arrows = null;
	[SerializeField]GameObject jarCount = null;
	[SerializeField] List<SpriteRenderer> lifebarSprites = null;
	[SerializeField] Transform progressChecks = null;
	/// <summary>
	/// NextTask indexes this list with (int)task, so it needs an entry for every task that can be
	/// completed.
	/// </summary>
	public List<SpriteRenderer> checks;
	[SerializeField] ItemFinder telescopium = null;
	[SerializeField] Collectible collectible = null;

	/// <summary>
	/// Counts down by one for each jar collision during ChangeDirection, and reaching exactly 0
	/// completes that task. startCollisionTimes keeps the starting value so a failure can restore
	/// it.
	/// </summary>
	[SerializeField] int collisionTimes = 5;
	int startCollisionTimes;

	bool onSlowMo = false;

	/// <summary>
	/// Pairs a task with its respawn position. FailRoutine uses the first entry whose task matches.
	/// </summary>
	[System.Serializable]
	public class SpawnPoints
	{
		public eTutorialTask task;
		public Vector3 spawnPoint;
	}

	void Start () 
	{
		Time.timeScale = 1;
		
		task = eTutorialTask.TapToJump;
		startCollisionTimes = collisionTimes;
		textDynamic.gameObject.SetActive(false);
		PauseMenu.Instance.Pause();
		PauseMenu.Instance.Play();
		// Movement damage stays at zero until NextTask reaches RunDepletesStamina and calls
		// ResetMoveDamage.
		Player.Instance.SetMoveDamage (0.0f);

		ChangeText ();
	}

	void Update () 
	{
		timeScale = Time.timeScale;

		// Completion is checked first. Because NextTask has already advanced task, the failure
		// check in the same frame tests the next task.
		if(CheckCompleted(task))
		{
			StartCoroutine(SuccessRoutine(task));
			NextTask();
		}

		if(CheckFailed(task))
		{
			StartCoroutine(FailRoutine(task));
		}
	}

	void PauseWorld()
	{
		Time.timeScale = 0;
	}

	void PlayWorld()
	{
		Time.timeScale = 1.0f;
	}

	/// <summary>
	/// The first two tasks complete once the player is moving right and is past the jar by more
	/// than 3 or 5 units. For example, with the jar at x=10, a player at x=13.5 moving right
	/// completes TapToJump.
	/// </summary>
	bool CheckCompleted(eTutorialTask t)
	{
		if(t == eTutorialTask.TapToJump)
		{
			if(Player.Instance._direction == PlayerDirection.Right)
				if((Player.Instance.transform.position.x - tutorial1Jar.position.x) > 3.0f)
					return true;
		}
		else if(t == eTutorialTask.HoldToJumpLonger)
		{
			if(Player.Instance._direction == PlayerDirection.Right)
				if((Player.Instance.transform.position.x - tutorial2Jar.position.x) > 5.0f)
					return true;
		}
		else if(t == eTutorialTask.CollectWater)
		{
			return collectWaterTaskComplete;
		}
		else if(t == eTutorialTask.ChangeDirection)
		{
			if(collisionTimes == 0)
				return true;
		}
		else if(t == eTutorialTask.FollowTheArrows)
		{
			if(tutorial4Jar1.isEmpty && tutorial4Jar2.isEmpty && tutorial4Jar3.isEmpty)
				return true;
		}
		else if(t == eTutorialTask.RunDepletesStamina)
		{
			if(tutorial5Jar1.isEmpty && tutorial5Jar2.isEmpty && tutorial5Jar3.isEmpty)
				return true;
		}
		else if(t == eTutorialTask.CollectAllJars)
		{
			if(tutorial6Jar1.isEmpty && tutorial6Jar2.isEmpty && tutorial6Jar3.isEmpty)
				return true;
		}
		else if(t == eTutorialTask.GoHome)
		{
			// This branch never returns true. While levelComplete is set it starts DestroyRoutine
			// on each call, and that routine hides both texts after 1.5 s and deactivates this
			// object.
			if(GameManager.Instance.levelComplete)
			{
				StartCoroutine(DestroyRoutine());
			}
		}

		return false;
	}

	IEnumerator DestroyRoutine()
	{
		yield return new WaitForSeconds(1.5f);
		textStatic.gameObject.SetActive(false);
		textDynamic.gameObject.SetActive(false);
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Most tasks fail when the player runs more than a margin beyond a boundary jar in the wrong
	/// direction, and later tasks also fail on game over. Some branches refill their jars before
	/// returning, because FailRoutine restarts the player at the start of the same task.
	/// </summary>
	bool CheckFailed(eTutorialTask t)
	{
		Vector3 playerPos = Player.Instance.transform.position;
		PlayerDirection dir = Player.Instance._direction;

		if(t == eTutorialTask.TapToJump)
		{
			if(dir == PlayerDirection.Left)
				return true;
		}
		else if(t == eTutorialTask.HoldToJumpLonger)
		{
			if(dir == PlayerDirection.Left)
				return true;
		}
		else if(t == eTutorialTask.CollectWater)
		{
			// Fails when the player moves left past jar E, or gets past jar F while F still holds
			// water.
			if(((dir == PlayerDirection.Left) && (tutorial3JarE.position.x > playerPos.x))
			|| ((tutorial3JarF.transform.position.x < playerPos.x) && !tutorial3JarF.isEmpty))
			{
				return true;
			}
		}
		else if(t == eTutorialTask.ChangeDirection)
		{
			if(((dir == PlayerDirection.Left) && (tutorial3JarE.position.x > (playerPos.x + 3.0f)))
			|| ((dir == PlayerDirection.Right) && (tutorial3JarF.transform.position.x < (playerPos.x - 3.0f))))
			{
				// A failure only counts while collisions remain; collisionTimes is then reset to
				// its serialized starting value.
				if(collisionTimes > 0)
				{
					collisionTimes = startCollisionTimes;
					return true;
				}
			}
		}
		else if (t == eTutorialTask.FollowTheArrows)
		{
			if(((dir == PlayerDirection.Left) && (tutorial3JarE.position.x > (playerPos.x + 3.0f)))
			|| ((dir == PlayerDirection.Right) && (tutorial4Jar3.transform.position.x < (playerPos.x - 3.0f))))
			{
				// Fails only while at least one of the three jars still holds water. All three are
				// refilled with EmptyJar(false) and the arrows reset, so the retry starts from the
				// full state.
				if(!tutorial4Jar1.isEmpty || !tutorial4Jar2.isEmpty || !tutorial4Jar3.isEmpty)
				{
					tutorial4Jar1.EmptyJar(false);
					tutorial4Jar2.EmptyJar(false);
					tutorial4Jar3.EmptyJar(false);

					arrows.Reset();

					return true;
				}
			}
		}
		else if(t == eTutorialTask.RunDepletesStamina)
		{
			// The left boundary is tutorial4Jar1 and the right boundary is tutorial5Jar3, each
			// with a 3-unit margin.
			if(GameManager.Instance.gameOver
			|| ((dir == PlayerDirection.Left) && ((tutorial4Jar1.transform.position.x - playerPos.x) > 3.0f))
			|| ((dir == PlayerDirection.Right) && (playerPos.x - tutorial5Jar3.transform.position.x) > 3.0f))
			{
				tutorial5Jar1.EmptyJar(false);
				tutorial5Jar2.EmptyJar(false);
				tutorial5Jar3.EmptyJar(false);

				return true;
			}
		}
		else if(t == eTutorialTask.CollectAllJars)
		{
			if(GameManager.Instance.gameOver
			|| ((dir == PlayerDirection.Left) && ((tutorial5Jar1.transform.position.x - playerPos.x) > 3.0f))
			|| ((dir == PlayerDirection.Right) && (playerPos.x - tutorial6Jar3.transform.position.x) > 3.0f))
			{
				tutorial6Jar1.EmptyJar(false);
				tutorial6Jar2.EmptyJar(false);
				tutorial6Jar3.EmptyJar(false);


				// Restores the three-jar count and the counter display, in the same way NextTask
				// does when CollectAllJars starts.
				GameManager.Instance.remainingJars = 3;
				jarCount.GetComponentInChildren<JarCounter>().Reset();

				return true;
			}
		}
		else if(t == eTutorialTask.GoHome)
		{
			// The right boundary here is the fixed world x of 400, not a jar. The collectible is
			// reactivated and reinitialised for the retry.
			if(GameManager.Instance.gameOver
			|| ((dir == PlayerDirection.Left) && ((tutorial5Jar3.transform.position.x - playerPos.x) > 3.0f))
			|| ((dir == PlayerDirection.Right) && (playerPos.x) > 400.0f))
			{
				collectible.gameObject.SetActive(true);
				collectible.ReInitialize();
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Keeps CheckFailed, which can return true on several frames in a row, from starting
	/// overlapping fades. It is cleared only at the end of FailRoutine.
	/// </summary>
	bool failed = false;
	IEnumerator FailRoutine(eTutorialTask t)
	{
		if(failed)
			yield break;
		
		SFXManager.Instance.PlayClip("powerUpActivated");
		failed = true;
		float startTime = Time.time;
		float duration = 0.5f;
		Color col = black.color;
		Player.Instance.StopRunning();
		Player.Instance.transform.localScale = Vector3.one;

		textStatic.text = "Try Again!";
		// Started by name and runs alongside the fade below.
		StartCoroutine("FaiTextRoutine");
		// Fades the black overlay's alpha from 0 to 1 over 0.5 s, so alpha is 0.5 at 0.25 s.
		// Time.time is scaled time, so a timeScale of 0 would hold the fade still.
		while((Time.time - startTime) < duration)
		{
			float ease = Easing.Linear((Time.time - startTime), 0, 1, duration);
			col.a =  ease;
			black.color = col;
			yield return new WaitForEndOfFrame();
		}

		// The respawn happens while the screen is fully black. List.Find returns null when no
		// entry matches, so every task that can fail needs a spawnPoints entry.
		Player.Instance.transform.position = spawnPoints.Find(p => p.task == t).spawnPoint;
		Player.Instance.rigidbody2D.velocity = Vector3.zero;
		Player.Instance.transform.localScale = Vector3.one;


		// The game-over flag is cleared after Player.Reset so the gameOver tests in CheckFailed
		// don't fire again at once.
		if(GameManager.Instance.gameOver)
		{
			Player.Instance.Reset();
			GameManager.Instance.gameOver = false;
		}


		startTime = Time.time;
		while((Time.time - startTime) < duration)
		{
			float ease = Easing.Linear((Time.time - startTime), 0, 1, duration);
			col.a =  1-ease;
			black.color = col;
			yield return new WaitForEndOfFrame();
		}

		ChangeText ();
		Player.Instance.StartRunning();
		Player.Instance._direction = PlayerDirection.Right;
		Player.Instance.SetLastCollision (null);
		failed = false;



		// Refills life to 100 by adding the difference; for example, a life of 35 gives
		// AddLife(65).
		Player.Instance.AddLife(100 - Player.Instance.GetCurrentLife());
	}

	/// <summary>
	/// Shows textString for 1 s. Alpha follows 1 minus a quadratic ease-in, and scale grows toward
	/// 1.5 times the starting scale along an exponential ease-out. Afterwards the text is hidden
	/// and its scale and colour are restored.
	/// </summary>
	IEnumerator DynamicTextRoutine(TextMesh text, string textString)
	{
		float startTime = Time.time;
		float duration = 1.0f;
		Vector3 scale = text.transform.localScale;
		Color col = text.color;
		text.text = textString;

		Vector3 startScale = scale;
		Color startCol = col;

		text.gameObject.SetActive(true);
		while((Time.time - startTime) < duration)
		{
			float ease = Easing.QuadEaseIn((Time.time - startTime), 0, 1, duration);
			float ease2 = Easing.ExpoEaseOut((Time.time - startTime), 0, 1, duration);

			col.a = 1-ease;
			text.color = col;

			text.transform.localScale = scale * (1.5f * ease2);

			yield return new WaitForEndOfFrame();
		}

		text.gameObject.SetActive(false);
		text.transform.localScale = startScale;
		text.color = startCol;

		yield return new WaitForEndOfFrame();
	}

	/// <summary>
	/// Refills life and flashes a random entry of positiveWords. Random.Range with ints excludes
	/// the upper bound, so every index is valid, but the list needs at least one entry.
	/// </summary>
	IEnumerator SuccessRoutine(eTutorialTask t)
	{
		Player.Instance.AddLife(100 - Player.Instance.GetCurrentLife());
		float startTime = Time.time;
		float duration = 1.0f;
		SFXManager.Instance.PlayClip("sparkle");
		Vector3 scale = textDynamic.transform.localScale;
		Color col = textDynamic.color;

		Vector3 startScale = scale;
		Color startCol = col;



		textDynamic.gameObject.SetActive(true);
		textDynamic.text = positiveWords[Random.Range(0, positiveWords.Count)];
		while((Time.time - startTime) < duration)
		{
			float ease = Easing.QuadEaseIn((Time.time - startTime), 0, 1, duration);
			float ease2 = Easing.ExpoEaseOut((Time.time - startTime), 0, 1, duration);

			col.a = 1-ease;
			textDynamic.color = col;

			textDynamic.transform.localScale = scale * (1.5f * ease2);

			yield return new WaitForEndOfFrame();
		}

		textDynamic.gameObject.SetActive(false);
		textDynamic.transform.localScale = startScale;
		textDynamic.color = startCol;
		yield return new WaitForEndOfFrame();
	}

	IEnumerator FaiTextRoutine()
	{
		float startTime = Time.time;
		float duration = 1.0f;
		Vector3 scale = textDynamic.transform.localScale;
		Color col = textDynamic.color;
		
		Vector3 startScale = scale;
		Color startCol = col;
		
		
		
		textDynamic.gameObject.SetActive(true);
		textDynamic.text = "Fail!";
		while((Time.time - startTime) < duration)
		{
			float ease = Easing.QuadEaseIn((Time.time - startTime), 0, 1, duration);
			float ease2 = Easing.ExpoEaseOut((Time.time - startTime), 0, 1, duration);
			
			col.a = 1-ease;
			textDynamic.color = col;
			
			textDynamic.transform.localScale = scale * (1.5f * ease2);
			
			yield return new WaitForEndOfFrame();
		}
		
		textDynamic.gameObject.SetActive(false);
		textDynamic.transform.localScale = startScale;
		textDynamic.color = startCol;
		yield return new WaitForEndOfFrame();
	}

	void NextTask()
	{
		// Marks the step just finished with the colour (211, 255, 86)/255 before task is
		// incremented.
		checks[(int)task].color = new Color (211/255f, 1.0f, 86/255f);
		task+=1;
		ChangeText();

		// Each branch sets up the UI for the step just entered: arrows for FollowTheArrows, life
		// bar for RunDepletesStamina, jar counter for CollectAllJars.
		if(task == eTutorialTask.FollowTheArrows)
		{
			arrows.gameObject.SetActive(true);
			arrows.Reset();
			dontJumpText.SetActive(false);
		}
		else if(task == eTutorialTask.RunDepletesStamina)
		{
			arrows.scaleAnim = false;
			foreach(SpriteRenderer s in lifebarSprites)
			{
				arrows.Reset();
				s.enabled = true;
			}
			// Hides the label text on the middle jar of the previous step.
			tutorial4Jar2.GetComponentInChildren<TextMesh>().renderer.enabled = false;
			Player.Instance.ResetMoveDamage();
		}
		else if(task == eTutorialTask.CollectAllJars)
		{
			jarCount.SetActive(true);
			GameManager.Instance.remainingJars = 3;
			jarCount.GetComponentInChildren<JarCounter>().Reset();

			tutorial5Jar2.GetComponentInChildren<TextMesh>().renderer.enabled = false;
		}
		else if(task == eTutorialTask.GoHome)
		{
			arrows.scaleAnim = true;
		}
	}

	void ChangeText()
	{
		StartCoroutine("ChangeTextRoutine");
	}

	void ChangeTextForced()
	{
		if(task == eTutorialTask.TapToJump)
		{
			textStatic.text = "TAP TO JUMP";
		}
		else if(task == eTutorialTask.HoldToJumpLonger)
		{	
			textStatic.text = "TAP AND HOLD";
		}
		else if(task == eTutorialTask.CollectWater)
		{
			textStatic.text = "COLLECT WATER";
		}
		else if(task == eTutorialTask.ChangeDirection)
		{
			// Includes the live collisionTimes value. HandleevPlayerCollideWithJar calls this
			// method directly, so the count updates at once without the fade.
			textStatic.text = "COLLIDE " + collisionTimes +"x TO CHANGE DIRECTION";
		}
		else if(task == eTutorialTask.FollowTheArrows)
		{
			textStatic.text = "FOLLOW THE ARROW";
		}
		else if(task == eTutorialTask.RunDepletesStamina)
		{
			textStatic.text = "RUN AND FIND MORE JARS";
		}
		else if(task == eTutorialTask.CollectAllJars)
		{
			textStatic.text = "COLLECT REMAINING JARS";
		}
		else if(task == eTutorialTask.GoHome)
		{
			textStatic.text = "GO HOME";
		}
	}

	/// <summary>
	/// Over 0.25 s the text rises from local y=6 to y=8 while fading out, then the text is swapped.
	/// Over another 0.25 s it rises from y=4 back to y=6 while fading in. The local position is
	/// always set from (0, 6, -1), so any other placement is overwritten.
	/// </summary>
	IEnumerator ChangeTextRoutine()
	{
		float startTime = Time.time;
		float duration = 0.25f;
		Vector3 startPos = new Vector3(0, 6, -1);
		Vector3 pos = startPos;
		Color col = textStatic.color;

		while((Time.time - startTime) < duration)
		{
			float ease = Easing.Linear((Time.time - startTime), 0, 1, duration);
			pos.y = startPos.y + 2 * (ease);
			textStatic.transform.localPosition = pos;
			
			col.a = 1-ease;
			textStatic.color = col;

			yield return new WaitForEndOfFrame();
		}

		ChangeTextForced ();

		startTime = Time.time;
		while((Time.time - startTime) < duration)
		{
			float ease = Easing.Linear((Time.time - startTime), 0, 1, duration);
			pos.y = startPos.y - 2 * (1-ease);
			textStatic.transform.localPosition = pos;
			
			col.a = ease;
			textStatic.color = col;
			
			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
	/// Subscribes to static events. OnDisable removes the same handlers, so deactivation by
	/// DestroyRoutine stops them.
	/// </summary>
	void OnEnable()
	{
		Time.timeScale = 1.0f;
		Jar.evWaterJarCollected += HandleevWaterJarCollected;
		Player.evPlayerCollideWithJar += HandleevPlayerCollideWithJar;
		Collectible.evTelescopiumUnlocked += HandleevTelescopiumUnlocked;
		GUIButton.ButtonReleased += HandleButtonReleased;
	}

	void OnDisable()
	{
		Jar.evWaterJarCollected -= HandleevWaterJarCollected;
		Player.evPlayerCollideWithJar -= HandleevPlayerCollideWithJar;
		Collectible.evTelescopiumUnlocked -= HandleevTelescopiumUnlocked;
		GUIButton.ButtonReleased -= HandleButtonReleased;
	}

	void HandleButtonReleased (string name)
	{
		// The Skip button restores normal time, saves day 1, and loads GameScene.
		if(name == "Skip")
		{
			Time.timeScale = 1;
			ScoreManager.SaveDay(1);
			GameManager.Instance.dayCount = 1;
			GameManager.Instance.ChangeScene("GameScene");
		}
	}

	void HandleevTelescopiumUnlocked ()
	{
		telescopium.gameObject.SetActive(true);
		// The telescopium object becomes visible, but its component stays disabled.
		telescopium.enabled = false;
	}

	void HandleevPlayerCollideWithJar ()
	{
		if(task == eTutorialTask.ChangeDirection)
		{
			collisionTimes--;
			ChangeTextForced ();
		}
	}

	IEnumerator dontJump()
	{
		yield return new WaitForSeconds(1.0f);
		dontJumpText.SetActive(true);
	}

	void HandleevWaterJarCollected (Jar jar)
	{
		// Relabels the collected jar, shows dontJumpText after 1 s, and sets the flag that
		// CheckCompleted returns.
		if(task == eTutorialTask.CollectWater)
		{
			TextMesh text = jar.GetComponentInChildren<TextMesh>();
			text.text = "Empty Jar";
			text.color = new Color(146/255f, 45/255f, 0/255f, 1);
			StartCoroutine("dontJump");
			collectWaterTaskComplete = true;
		}
		else if(task == eTutorialTask.FollowTheArrows)
		{
			followArrowTaskComplete = true;
		}
		else if(task == eTutorialTask.CollectAllJars)
		{
			// For example, 2 gives "2 Jars Left!" and 1 gives "Last Jar!".
			int remaining = GameManager.Instance.remainingJars;
			
			StartCoroutine(DynamicTextRoutine(textDynamic, (remaining==1)?"Last Jar!":remaining + " Jars Left!"));	
		}
	}

	/// <summary>
	/// Halves timeScale for the duration. WaitForSeconds uses scaled time, so a duration of 1 lasts
	/// about 2 real seconds. A second call is ignored while one is running.
	/// </summary>
	IEnumerator SlowMo(float duration)
	{
		if(onSlowMo)
			yield break;
		
		onSlowMo = true;
		Time.timeScale = 0.5f;
		yield return new WaitForSeconds(duration);
		Time.timeScale = 1f;
		onSlowMo = false;
	}
}
