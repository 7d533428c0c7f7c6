/*
 * Queues reward entries and shows them one at a time in a popup. AddReward appends to the list,
 * and PlayRewards starts a coroutine for playback. The coroutine scales each sprite in, plays a
 * sound, then waits until Update sees a touch and sets canProceed. After the last entry it empties
 * the list, raises evRewardsComplete and hides the window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class RewardObject
{
	public Sprite sprite;
	public string name;
	public string description;
	/// <summary>
	/// Vertical shift for the sprite, divided by 100 when it is placed.
	/// </summary>
	public float yOffset;
}

public class RewardsManager : MonoBehaviour 
{
	private static RewardsManager _instance;
	[SerializeField]
	private GameObject window;
	[SerializeField]
	private SpriteRenderer rewardSprite;
	[SerializeField]
	private TextMesh rewardName;
	[SerializeField]
	private TextMesh rewardDescription;
	public bool showRewards;

	[SerializeField]
	private List<RewardObject> rewards = new List<RewardObject>();
	
	public bool canProceed = true;
	public delegate void RewardsManagerEvent();
	public static event RewardsManagerEvent evRewardsComplete;
	
	public static RewardsManager Instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = GameObject.Find("RewardsManager").GetComponent<RewardsManager>();
			}
			
			return _instance;
		}
	}
		
	void Start () 
	{
		window.SetActive(false);		
	}

	public bool HasRewards()
	{
		return (rewards.Count > 0);
	}
	
	public void PlayRewards()
	{
		StartCoroutine("RewardsRoutine");
	}
	
	/// <summary>
	/// Shown rewards are removed from the list, so a later call plays only newer ones.
	/// </summary>
	IEnumerator RewardsRoutine()
	{
		showRewards = true;
		
		// hide player because its sprite renderer nearly breaks down everything
		if(GameManager.Instance.levelComplete)
		{
			Player.Instance.ShowPlayerSprite(false);
		}
		
		foreach(RewardObject r in rewards)
		{
			canProceed = false;
			window.SetActive(true);
			rewardSprite.sprite = r.sprite;
			rewardName.text = r.name + " Unlocked!";
			rewardDescription.text = r.description;
			
			// For example, yOffset 0 puts the sprite at y 0.016, and yOffset 1.6 puts it at y 0.
			rewardSprite.transform.localPosition = new Vector3(0, 0.016f - r.yOffset / 100, -2f);
			float startTime = Time.time;
		
			float duration = 0.5f;
			Vector3 scale = rewardSprite.transform.localScale;
			Vector3 origscale = rewardSprite.transform.localScale;
			while(Time.time - startTime < duration)
			{ 
				float ease = Easing.ExpoEaseOut(Time.time - startTime, 0, 1, duration);	
				// When ease is 0 the scale is eleven times the original. When ease is 1 it equals
				// the original.
				scale = origscale + (1 - ease) * (origscale * 10);
				rewardSprite.transform.localScale = scale;
				yield return new WaitForEndOfFrame();
			}
			
			// Snaps to the exact original scale, because the loop can end before ease reaches 1.
			rewardSprite.transform.localScale = origscale;
			SFXManager.Instance.PlayClip("rewardCollected");
			// canProceed is only cleared at the start of each entry, so a touch during the
			// scale-in already lets the next reward through.
			while(!canProceed)
			{
				yield return new WaitForEndOfFrame();
			}
		}
		rewards.Clear();
		
		evRewardsComplete();
		window.SetActive(false);		
	}
	
	public void AddReward(Sprite sprite, string name, string desc, float yoffset)
	{
		RewardObject obj = new RewardObject();
		obj.sprite = sprite;
		obj.name = name;
		obj.description = desc;
		obj.yOffset = yoffset;
		rewards.Add(obj);
	}
	
	void Update () 
	{
		if(TouchInput.TouchBegan())
		{
			canProceed = true;	
		}
	}
}
