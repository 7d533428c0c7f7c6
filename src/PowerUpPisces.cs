/*
 * Collects every pooled jar within radius of the player in a single pass. Each collected jar's
 * value is added to the player's life, and collectedJars counts them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PowerUpPisces : PowerUp 
{
	public int collectedJars;
	[SerializeField]
	private float radius = 50f;

	void Start () 
	{
	
	}
	
	public override void ActivatePowerUp()
	{
		StartCoroutine("PiscesRoutine");
	}
		
	IEnumerator PiscesRoutine()
	{				 
		SFXManager.Instance.PlayClip("powerUpActivated");		
	
		ShowSprite();		
		StartCoroutine("CoolDownRoutine");
		
		collectedJars = 0;
		
		foreach(JarData jD in JarPoolManager.Instance.jars)
		{
			float d = Mathf.Abs(jD.horizontalPosition - Player.Instance.transform.position.x);
			// Only the x distance counts. With the default radius of 50, a player at x 90 takes a
			// jar at x 130 (distance 40) but not one at x 150. Null jar entries are skipped.
			if(d <= radius && jD.jar != null)
			{
				Player.Instance.AddLife(jD.jar.value);
				jD.jar.PlayerCollidesWithJar();
				collectedJars += 1;
			}
		}
		
		yield return new WaitForEndOfFrame();
	}
}
