/*
 * Power-up that plays the activation sound, shows its icon, starts its cooldown and, one frame
 * later, adds life to the player.
 */
using UnityEngine;
using System.Collections;

public class PowerUpCancer : PowerUp 
{
	[SerializeField]
	private float life = 40f;

	private void Start()
	{
	}

	public override void ActivatePowerUp()
	{
		StartCoroutine("CancerRoutine");
	}

	private IEnumerator CancerRoutine()
	{
		SFXManager.Instance.PlayClip("powerUpActivated");
		ShowSprite();
		StartCoroutine("CoolDownRoutine");
		yield return new WaitForEndOfFrame();
		Player.Instance.AddLife(life);
	}
}
