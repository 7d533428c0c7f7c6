/*
 * Plays the activation effects, then reverses the player's direction at the end of the frame after
 * clearing the last collision.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PowerUpSagittarius : PowerUp
{
	void Start () 
	{
	
	}
	
	public override void ActivatePowerUp()
	{
		StartCoroutine("SagittariusRoutine");
	}
	
	IEnumerator SagittariusRoutine()
	{		
		SFXManager.Instance.PlayClip("powerUpActivated");		
	
		ShowSprite();		
		StartCoroutine("CoolDownRoutine");
		
		yield return new WaitForEndOfFrame();
		
		Player.Instance.SetLastCollision(null);
		Player.Instance.ChangeDirection();
	}
}
