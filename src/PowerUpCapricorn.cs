/*
 * Power-up that, for duration seconds, keeps move damage at 0 and speedFactor at least this value,
 * then resets both on the player.
 */
using UnityEngine;
using System.Collections;

public class PowerUpCapricorn : PowerUp 
{
	[SerializeField]
	private float speedFactor = 1.5f;

	private void Start()
	{
	}

	public override void ActivatePowerUp()
	{
		StartCoroutine("CapricornRoutine");
	}

	private IEnumerator CapricornRoutine()
	{
		SFXManager.Instance.PlayClip("powerUpActivated");
		ShowSprite();
		StartCoroutine("CoolDownRoutine");
		float startTime = Time.time;

		Player.Instance.AddLife(1);

		// Reapplied every frame, so the effect returns after any reset and holds the lowest damage
		// and highest speed.
		while(Time.time - startTime < duration)
		{
			Player.Instance.SetMoveDamage(0);
			Player.Instance.SetSpeedFactor(speedFactor);
			yield return new WaitForEndOfFrame();
		}
		Player.Instance.ResetMoveDamage();
		Player.Instance.ResetSpeedFactor();
	}
}
