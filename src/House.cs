/*
 * Ends the day when the player reaches the house with no jars left. Both trigger callbacks check
 * `houseEntered` so the day is counted only once. They then increment and save `dayCount`, set
 * `remainingJars` to -1, set `levelComplete` and start the door routine.
 */
using UnityEngine;
using System.Collections;

public class House : MonoBehaviour 
{
	[SerializeField]
	private Transform leftSprite;
	[SerializeField]
	private Transform rightSprite;

	private bool houseEntered = false;

	void OnTriggerStay2D(Collider2D other) 
	{
		// `OnTriggerStay2D` accepts zero or fewer jars. Once `remainingJars` is -1, `houseEntered`
		// is the only thing that stops this from repeating on every physics step.
		if("Player" == other.tag && 0 >= GameManager.Instance.remainingJars)
		{
			if(houseEntered)
				return;

			houseEntered = true;
			GameManager.Instance.dayCount++;
			ScoreManager.SaveDay(GameManager.Instance.dayCount);
			GameManager.Instance.remainingJars = -1;
			GameManager.Instance.levelComplete = true;
			StartCoroutine("GoInsideHouseRoutine");
		}
	}

	void OnTriggerEnter2D(Collider2D other) 
	{
		if("Player" == other.tag && 0 == GameManager.Instance.remainingJars)
		{
			if(houseEntered)
				return;

			houseEntered = true;
			GameManager.Instance.dayCount++;
			ScoreManager.SaveDay(GameManager.Instance.dayCount);
			GameManager.Instance.remainingJars = -1;
			GameManager.Instance.levelComplete = true;
			StartCoroutine("GoInsideHouseRoutine");
		}
	}

	IEnumerator GoInsideHouseRoutine()
	{
		Vector3 leftpos = leftSprite.transform.localPosition;
		Vector3 rightpos = rightSprite.transform.localPosition;
		// The sprite on the side the player faces is moved forward in z so it is drawn in front of
		// the player as they go in.
		if(Player.Instance._direction == PlayerDirection.Left)
		{
			leftpos.z = -1.53f;
			leftSprite.transform.localPosition = leftpos;
		}
		else
		{
			rightpos.z = -1.53f;
			rightSprite.transform.localPosition = rightpos;
		}
		yield return new WaitForSeconds(0.5f);
		SFXManager.Instance.PlayClip("doorClose");
		yield return new WaitForSeconds(1);
		Player.Instance.StopRunning();
		// `dayCount` has already been incremented, so this branch is taken when the day just
		// finished raised it from 0 to 1.
		if(GameManager.Instance.dayCount <= 1)
		{
			RewardsManager.Instance.PlayRewards();
		}
		else
		{
			RateMeManager.Instance.ShowWindow();
		}
	}
}
