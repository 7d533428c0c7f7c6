using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Scales down the remaining cooldown of every other power-up, then restores the base value as each
/// one finishes.
/// </summary>
public class PowerUpVirgo : PowerUp 
{
	[SerializeField]
	private float cooldownFactor = 0.5f;
	
	void Start () 
	{
	
	}
			
	public override void ActivatePowerUp()
	{
		StartCoroutine("VirgoRoutine");
	}
		
	IEnumerator VirgoRoutine()
	{				 
		SFXManager.Instance.PlayClip("powerUpActivated");		
		
		ShowSprite();		
		StartCoroutine("CoolDownRoutine"); 	
		
		// timer currently active, reduce it, as well as the powerups this refers to
		PowerUp[] powerups = FindObjectsOfType<PowerUp>();
		
		List<PowerUp> pList = new List<PowerUp>();
		
		foreach(PowerUp p in powerups)
		{
			if(p.onCoolDown)
			{
				// Virgo's own cooldown has just started, so it is left out.
				if (p == this) continue;
				
				// At 0.5 a cooldown of 10 becomes 5.
				p.coolDown *= cooldownFactor;
				pList.Add(p);
			}					
		}				
		
		List<PowerUp> toRemove = new List<PowerUp>();
		while(pList.Count > 0)
		{
			foreach(PowerUp p in pList)
			{
				if (!p.onCoolDown)
				{
					// since we shortened everything by the ratio we can simply revert this now.
					p.coolDown /= cooldownFactor;
					toRemove.Add(p);
				}
			}		
			
			foreach(PowerUp p in toRemove)
			{
				pList.Remove(p);
			}
			toRemove.Clear();
			
			// Polled four times a second; a restore can lag the cooldown end by up to 0.25 s.
			yield return new WaitForSeconds(0.25f);
		}
	}
}
