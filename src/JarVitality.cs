/*
 * Jar power-up that lowers the player's move damage for duration seconds, then resets the player
 * and the water tint.
 */
using UnityEngine;
using System.Collections;

public class JarVitality : JarPowerUp 
{
	[SerializeField]
	private float moveDamageFactor;

	protected override IEnumerator JarPowerUpRoutine()
	{
		float startTime = Time.time;
		while(Time.time - startTime < duration)
		{
			// SetMoveDamage keeps only lower values, so a factor of 0.5 gives 2.5 against the
			// default 5.
			Player.Instance.SetMoveDamage(moveDamageFactor*5f);
			yield return new WaitForEndOfFrame();
		}
		DeactivateJarPowerUp();
		Player.Instance.ResetSpeedFactor();
		Player.Instance.ResetMoveDamage();
		ChangeWaterColor(new Color(0.2f,0.6f,1f,1f));
	}
}
