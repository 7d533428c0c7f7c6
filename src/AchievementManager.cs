/*
 * Watches gameplay events and polls player state to decide when achievements are earned, reporting
 * each at 100 percent through GameCenterSingleton. OnEnable subscribes handlers to events from
 * Player, PowerUp, Jar, JarPowerUp, RewardsManager and Checkpoint, and OnDisable removes the same
 * set. Jump handlers record positions and times that the jump checks compare later, and
 * taurusActive with ragingBullCount tally direction changes while Taurus runs. A coroutine started
 * in Start alternates two position checks a second apart. Most checks return early once
 * GameCenterSingleton reports the achievement complete.
 */
using UnityEngine;
using System.Collections;

public class AchievementManager : MonoBehaviour {
	
	private const string MULTI_JUMP_KEY = "YOUR_ACHIEVEMENT_ID_MULTI_JUMP";
	private const string HEIGHTPADDY_KEY = "YOUR_ACHIEVEMENT_ID_HEIGHTPADDY";
	private const string MOON_GODDESS_KEY = "YOUR_ACHIEVEMENT_ID_MOON_GODDESS";
	private const string BOTTOM_OF_THE_SEA_KEY = "YOUR_ACHIEVEMENT_ID_BOTTOM_OF_THE_SEA";
	private const string DOWNPOUR_KEY = "YOUR_ACHIEVEMENT_ID_DOWNPOUR";
	private const string RAGING_BULL_KEY = "YOUR_ACHIEVEMENT_ID_RAGING_BULL";
	private const string FEEL_ALIVE_KEY = "YOUR_ACHIEVEMENT_ID_FEEL_ALIVE";
	private const string TWIN_ANGELS_KEY = "YOUR_ACHIEVEMENT_ID_TWIN_ANGELS";
	private const string THATS_A_GOOD_RAIN_KEY = "YOUR_ACHIEVEMENT_ID_THATS_A_GOOD_RAIN";
	private const string CANCEROUS_KEY = "YOUR_ACHIEVEMENT_ID_CANCEROUS";
	private const string SURVIVAL_OF_THE_FITTEST_KEY = "YOUR_ACHIEVEMENT_ID_SURVIVAL_OF_THE_FITTEST";
	private const string ARCHERER_KEY = "YOUR_ACHIEVEMENT_ID_ARCHERER";
	private const string VITALITY_KEY = "YOUR_ACHIEVEMENT_ID_VITALITY";
	private const string WORLD_IS_BIG_KEY = "YOUR_ACHIEVEMENT_ID_WORLD_IS_BIG";
	private const string AQUA_MAN_KEY = "YOUR_ACHIEVEMENT_ID_AQUA_MAN";
	private const string WHITE_AQUARIUS_KEY = "YOUR_ACHIEVEMENT_ID_WHITE_AQUARIUS";
	
	/// <summary>
	/// True from a jump's start until HandleevJumpEnd has run its checks; both jump checks return
	/// early outside that window.
	/// </summary>
	private bool jump = false;
	private Vector3 jumpStart;
	private Vector3 jumpEnd;
	/// <summary>
	/// Set at each jump peak and never reset, so CheckMultiJump compares against the latest peak
	/// seen.
	/// </summary>
	private Vector3 jumpPeak;
	private float jumpStartTime;
	private float jumpEndTime;
	/// <summary>
	/// Starts at the origin, so before any jar is collected CheckBottomOfTheSea measures from x =
	/// 0.
	/// </summary>
	private Vector3 lastCollectedWaterLocation;
	private bool taurusActive = false;
	/// <summary>
	/// Counted only while taurusActive is true, and reset to 0 after the check when Taurus
	/// deactivates.
	/// </summary>
	private int ragingBullCount = 0;
	private bool vitalityActive = false;
	
	public delegate void AchievementManagerEvents();
	public static event AchievementManagerEvents evAchievementManager;
	
	void Start() {
		StartCoroutine(SlowUpdate());
	}
	
	/// <summary>
	/// Each check ends up running about every two seconds, one second apart from the other.
	/// </summary>
	private IEnumerator SlowUpdate() {
		while (true) {
			CheckBottomOfTheSea();
			yield return new WaitForSeconds(1);
			
			CheckWorldIsBig();
			yield return new WaitForSeconds(1);
		}
	}
	
	void OnEnable() {
		Player.evJumpStart += HandleevJumpStart;
		Player.evJumpPeak += HandleevJumpPeak;
		Player.evJumpEnd += HandleevJumpEnd;
		Player.evChangeDirection += HandleevChangeDirection;
		PowerUp.evPowerUpActivated += HandleevPowerUpActivated;
		PowerUp.evPowerUpDeactivated += HandleevPowerUpDeactivated;
		Jar.evWaterJarCollected += HandleevWaterJarCollected;
		JarPowerUp.evJarPowerUpActivated += HandleevJarPowerUpActivated;
		JarPowerUp.evJarPowerUpDeactivated += HandleevJarPowerUpDeactivated;
		RewardsManager.evRewardsComplete += HandleevRewardsComplete;
		Checkpoint.evCheckpointReached += HandleevCheckpointReached;
	}
	
	void OnDisable() {
		Player.evJumpStart -= HandleevJumpStart;
		Player.evJumpPeak -= HandleevJumpPeak;
		Player.evJumpEnd -= HandleevJumpEnd;
		Player.evChangeDirection -= HandleevChangeDirection;
		PowerUp.evPowerUpActivated -= HandleevPowerUpActivated;
		PowerUp.evPowerUpDeactivated -= HandleevPowerUpDeactivated;
		Jar.evWaterJarCollected -= HandleevWaterJarCollected;
		JarPowerUp.evJarPowerUpActivated -= HandleevJarPowerUpActivated;
		JarPowerUp.evJarPowerUpDeactivated -= HandleevJarPowerUpDeactivated;
		RewardsManager.evRewardsComplete -= HandleevRewardsComplete;
		Checkpoint.evCheckpointReached -= HandleevCheckpointReached;
	}
	
	/// <summary>
	/// Dispatches on the power-up's GameObject name, and unlisted names are ignored. Pisces, Cancer
	/// and Capricorn run as coroutines because their checks read results after a half-second wait.
	/// </summary>
	private void HandleevPowerUpActivated(PowerUp p) {
		if (p.name == "Virgo") {	// Mid Air
			CheckMoonGoddess();
		} else if (p.name == "Pisces") {	// Downpour
			StartCoroutine(CheckDownpour(p));	// needs to wait until pisces finish otherwise it's 0
		} else if (p.name == "Taurus") {	// Raging Bull
			taurusActive = true;
		} else if (p.name == "Cancer") {	// Cancerous
			StartCoroutine(CheckCancerous());
		} else if (p.name == "Capricorn") {	// Survival of the Fittest
			StartCoroutine(CheckSurvivalOfTheFittest());
		} else if (p.name == "Sagittarius") {	// Archerer
			CheckArcherer();
		} 
	}
	
	/// <summary>
	/// The flag clears first so no more changes are counted, then the tally is checked, then reset
	/// for the next activation.
	/// </summary>
	private void HandleevPowerUpDeactivated(PowerUp p) {
		if (p.name == "Taurus") {
			taurusActive = false;
			CheckRagingBull();
			ragingBullCount = 0;
		} 
	}
	
	private void HandleevWaterJarCollected(Jar jar) {
		lastCollectedWaterLocation = Player.Instance.transform.position;
	}
	
	/// <summary>
	/// Direction changes made while Taurus is inactive are not counted.
	/// </summary>
	private void HandleevChangeDirection() {
		if (taurusActive)
			ragingBullCount++;
	}
	
	private void HandleevJumpStart() {
		jump = true;
		jumpStart = Player.Instance.transform.position;
		jumpStartTime = Time.time;
	}
	
	private void HandleevJumpPeak() {
		jumpPeak = Player.Instance.transform.position;
		CheckMultiJump();
	}
	
	/// <summary>
	/// The end position and time must be stored before the checks, and jump cleared only after
	/// them, since both checks return early when jump is false.
	/// </summary>
	private void HandleevJumpEnd() {
		jumpEnd = Player.Instance.transform.position;
		jumpEndTime = Time.time;
		CheckMultiJump();
		CheckHeightPaddy();
		jump = false;
	}
	
	/// <summary>
	/// Called at the peak and at the end. In mid-air it measures the rise from start to peak; on
	/// the ground it measures the drop from peak to landing, e.g. peak y 15 and end y 3 gives 12
	/// &gt; 10, which reports.
	/// </summary>
	private void CheckMultiJump() {
		if (GameCenterSingleton.Instance.IsAchievementComplete(MULTI_JUMP_KEY))
			return;
		if (!jump)
			return;
		if (Player.Instance.IsInMidAir()) {
			if (jumpPeak.y - jumpStart.y > 10f) {
				GameCenterSingleton.Instance.ReportAchievementProgress(MULTI_JUMP_KEY, 100.0f);
			}
		} else {
			if (jumpPeak.y - jumpEnd.y > 10f) {
				GameCenterSingleton.Instance.ReportAchievementProgress(MULTI_JUMP_KEY, 100.0f);
			}
		}
	}
	
	// only call on end -> assume end last long
	private void CheckHeightPaddy() {
		if (GameCenterSingleton.Instance.IsAchievementComplete(HEIGHTPADDY_KEY))
			return;
		if (!jump)
			return;
		// Airtime comes from Time.time at start and end: 3.5 seconds qualifies, exactly 3 does
		// not.
		if (jumpEndTime - jumpStartTime > 3) {
			GameCenterSingleton.Instance.ReportAchievementProgress(HEIGHTPADDY_KEY, 100.0f);
		}
	}
	
	// check this when player activates virgo
	private void CheckMoonGoddess() {
		if (GameCenterSingleton.Instance.IsAchievementComplete(MOON_GODDESS_KEY))
			return;
		// Any PowerUp found other than Virgo that is off cooldown aborts the check. With no other
		// PowerUps present the loop finds nothing and the achievement reports.
		PowerUp[] ups = FindObjectsOfType<PowerUp>();
		foreach (PowerUp p in ups) {
			if (p.name != "Virgo" && !p.onCoolDown) {
				return;
			}
		}
		GameCenterSingleton.Instance.ReportAchievementProgress(MOON_GODDESS_KEY, 100.0f);
	}
	
	private void CheckBottomOfTheSea() {
		if (GameCenterSingleton.Instance.IsAchievementComplete(BOTTOM_OF_THE_SEA_KEY))
			return;
		// Horizontal distance only, in either direction: x = 350 after a jar collected at x = 40
		// gives 310 > 300.
		float diffX = Player.Instance.transform.position.x - lastCollectedWaterLocation.x;
		if (Mathf.Abs(diffX) > 300) {
			GameCenterSingleton.Instance.ReportAchievementProgress(BOTTOM_OF_THE_SEA_KEY, 100.0f);
		}
	}
	
	private IEnumerator CheckDownpour(PowerUp p) {
		if (GameCenterSingleton.Instance.IsAchievementComplete(DOWNPOUR_KEY))
			yield break;
		yield return new WaitForSeconds(.5f);
		// The jar count comes from the PowerUpPisces component on the activated object; five or
		// more qualifies.
		if (p.GetComponent<PowerUpPisces>().collectedJars >= 5)
			GameCenterSingleton.Instance.ReportAchievementProgress(DOWNPOUR_KEY, 100.0f);
	}
	
	private void CheckRagingBull() {
		if (GameCenterSingleton.Instance.IsAchievementComplete(RAGING_BULL_KEY))
			return;
		// Strictly more than six, so seven direction changes within one Taurus activation are
		// needed.
		if (ragingBullCount > 6)
			GameCenterSingleton.Instance.ReportAchievementProgress(RAGING_BULL_KEY, 100.0f);
	}
	
	private void CheckFeelAlive() {
		if (GameCenterSingleton.Instance.IsAchievementComplete(FEEL_ALIVE_KEY))
			return;
		if (Player.Instance.GetCurrentLife() >= 120.0f) {
			GameCenterSingleton.Instance.ReportAchievementProgress(FEEL_ALIVE_KEY, 100.0f);
		}
	}
	
	private void CheckTwinAngels() {
		if (GameCenterSingleton.Instance.IsAchievementComplete(TWIN_ANGELS_KEY))
			return;
		if (PowerUpManager.IsUnlocked("Gemini")) {
			GameCenterSingleton.Instance.ReportAchievementProgress(TWIN_ANGELS_KEY, 100.0f);
		}
	}
	
	private void CheckThatsAGoodRain() {
		if (GameCenterSingleton.Instance.IsAchievementComplete(THATS_A_GOOD_RAIN_KEY))
			return;
		// Only a day count of exactly 8 qualifies; earlier and later days do not.
		if (GameManager.Instance.dayCount == 8) {
			GameCenterSingleton.Instance.ReportAchievementProgress(THATS_A_GOOD_RAIN_KEY, 100.0f);
		}
	}
	
	private IEnumerator CheckCancerous() {
		if (GameCenterSingleton.Instance.IsAchievementComplete(CANCEROUS_KEY))
			yield break;
		yield return new WaitForSeconds(.5f);
		// Life is read half a second after activation rather than at the moment of it; 40 or less
		// qualifies.
		if (Player.Instance.GetCurrentLife() <= 40.0f) {
			GameCenterSingleton.Instance.ReportAchievementProgress(CANCEROUS_KEY, 100.0f);
		}
	}
	
	private IEnumerator CheckSurvivalOfTheFittest() {
		if (GameCenterSingleton.Instance.IsAchievementComplete(SURVIVAL_OF_THE_FITTEST_KEY))
			yield break;
		yield return new WaitForSeconds(.5f);
		// Qualifies when life is at or below 1 half a second after activation.
		if (Player.Instance.GetCurrentLife() <= 1.0f) {
			GameCenterSingleton.Instance.ReportAchievementProgress(SURVIVAL_OF_THE_FITTEST_KEY, 100.0f);
		}
	}
	
	private void CheckArcherer() {
		if (GameCenterSingleton.Instance.IsAchievementComplete(ARCHERER_KEY))
			return;
		// Sagittarius must be activated while the player is airborne.
		if (Player.Instance.IsInMidAir()) {
			GameCenterSingleton.Instance.ReportAchievementProgress(ARCHERER_KEY, 100.0f);
		}
	}
	
	// should call after vitality is activated
	private void CheckVitality() {
		if (GameCenterSingleton.Instance.IsAchievementComplete(VITALITY_KEY))
			return;
		// HandleevJarPowerUpActivated sets this flag just before the call, so any jar power-up
		// type passes.
		if (vitalityActive)
			GameCenterSingleton.Instance.ReportAchievementProgress(VITALITY_KEY, 100.0f);
	}
	
	private void CheckWorldIsBig() {
		if (GameCenterSingleton.Instance.IsAchievementComplete(WORLD_IS_BIG_KEY))
			return;
		// Measured from x = 0 in either direction, so x = -1000 qualifies as well as 1000.
		if (Mathf.Abs(Player.Instance.transform.position.x) >= 1000) {
			GameCenterSingleton.Instance.ReportAchievementProgress(WORLD_IS_BIG_KEY, 100.0f);
		}
	}
	
	/// <summary>
	/// Exact names only. This check does not test completion first, so each visit to a matching
	/// checkpoint reports again.
	/// </summary>
	private void CheckAquaManAndWhiteAquarius(string name) {
		if (name == "Aquarius West")
			GameCenterSingleton.Instance.ReportAchievementProgress(AQUA_MAN_KEY, 100.0f);
		else if (name == "The White Aquarius")
			GameCenterSingleton.Instance.ReportAchievementProgress(WHITE_AQUARIUS_KEY, 100.0f);
	}

	/// <summary>
	/// Checks unlock state and day count at the point when the rewards finish.
	/// </summary>
	private void HandleevRewardsComplete() {
		CheckTwinAngels();
		CheckThatsAGoodRain();
	}

	/// <summary>
	/// Any jar power-up type clears the flag; the type argument is not read.
	/// </summary>
	private void HandleevJarPowerUpDeactivated (eJarPowerUpType type)
	{
		vitalityActive = false;
	}

	private void HandleevJarPowerUpActivated (eJarPowerUpType type)
	{
		vitalityActive = true;
		CheckVitality();
	}
	
	private void HandleevCheckpointReached(string name) {
		CheckAquaManAndWhiteAquarius(name);
	}
}
