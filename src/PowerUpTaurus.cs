/*
 * For duration seconds, holds the player's speed factor and move damage at boosted values, then
 * restores both through the reset calls.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PowerUpTaurus : PowerUp 
{
	[SerializeField]
	private AnimationCurve speedUpCurve;
	
	[SerializeField]
	private float maxSpeedFactor = 3f;
	[SerializeField]
	private float moveDamageFactor = 0.5f; 
	
	void Start () 
	{
	
	}
	
	public override void ActivatePowerUp()
	{
		StartCoroutine("TaurusRoutine");
	}
	
	IEnumerator TaurusRoutine()
	{		
		SFXManager.Instance.PlayClip("powerUpActivated");		
	
		ShowSprite();		
		StartCoroutine("CoolDownRoutine");
		
		float startTime = Time.time;
		// The values are set again every frame until duration elapses. With the defaults the speed
		// factor is 3 and the move damage is 0.5 × 5 = 2.5.
		while(Time.time - startTime < this.duration)
		{
			Player.Instance.SetSpeedFactor(maxSpeedFactor);
			Player.Instance.SetMoveDamage( (moveDamageFactor * 5));
			yield return new WaitForEndOfFrame();
		}
		
		Player.Instance.ResetSpeedFactor();
		Player.Instance.ResetMoveDamage();
	}
}
