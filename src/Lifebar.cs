/*
 * Drives a water-level life bar through the "_Fill" float of two materials. A life-change event
 * sets a fill target and a shadow target 0.04 above it, and `Update` eases both toward their
 * targets. When the shadow reaches 0.04, a delayed check raises `PlayerLifeBarIsZero` once, unless
 * the level is complete or the bar has refilled.
 */
using UnityEngine;
using System.Collections;

public class Lifebar : MonoBehaviour 
{
	[SerializeField]
	private Material waterMaterial;
	[SerializeField]
	private Material waterShadowMaterial;
	private float targetVal = 1f;
	private float targetShadowVal = 1f;
	[SerializeField]
	private float barValue = 1f;
	[SerializeField]
	private float shadowValue = 1f;
	
	[SerializeField]
	private ParticleSystem ripple;
	[SerializeField]
	private SpriteRenderer glow;
	
	[SerializeField]
	private SpriteRenderer eyes;
	
	public Transform bar;
	
	public float maxValue = 100;
	public float currentValue = 100;
	
	Vector3 targetScale = Vector3.one;
	
	public delegate void LifeBarEvents();
	public static event LifeBarEvents PlayerLifeBarIsZero;
	
	public bool dieEventSent;
	
	void OnEnable()
	{
		Player.evPlayerLifeChange += HandleevPlayerLifeChange;
	}
	
	void OnDisable()
	{
		Player.evPlayerLifeChange -= HandleevPlayerLifeChange;
		// Both materials are left full when the bar is disabled.
		UpdateMaterial(waterMaterial, 1f);
		UpdateMaterial(waterShadowMaterial, 1f);
	}
	
	void HandleevPlayerLifeChange (float val)
	{
		UpdateBar(val);
		StopCoroutine("DamageRoutine");
		StartCoroutine("DamageRoutine");
	}

	void UpdateBar(float value)
	{
		targetVal = value;
		targetShadowVal = targetVal + 0.04f;
		// Near full, the target is held at 1. For example, 0.98 gives a target of 1 and a shadow
		// target of 1.02.
		if(targetShadowVal > 1f)
		{
			targetVal = 1f;
		}
	}

	// Update is called once per frame
	void Update () 
	{
		if(Mathf.Abs(targetShadowVal - shadowValue) > 0.01f)
		{
			// Eases by `deltaTime * 10` and snaps to the target once within 0.01.
			shadowValue = Mathf.Lerp(shadowValue, targetShadowVal , Time.deltaTime*10f);
			UpdateMaterial(waterShadowMaterial, shadowValue);
		}
		else
		{
			shadowValue = targetShadowVal;
			UpdateMaterial(waterShadowMaterial, shadowValue);
		}
		
		if(Mathf.Abs(targetVal - barValue) > 0.01f)
		{
			barValue = Mathf.Lerp(barValue, targetVal , Time.deltaTime*10f);
			UpdateMaterial(waterMaterial, barValue);
		}
		else
		{
			barValue = targetVal;
			UpdateMaterial(waterMaterial, barValue);
		}

		if(shadowValue <= 0.04f)
		{
			// This starts again every frame while the shadow is low. Each copy rechecks after its
			// one-second wait, and `dieEventSent` limits the event to once.
			StartCoroutine("SendPlayerLifeIsZeroEvent");
		}
	}

	void UpdateMaterial(Material mat, float val)
	{
		mat.SetFloat("_Fill",val);
	}

	IEnumerator SendPlayerLifeIsZeroEvent()
	{
		yield return new WaitForSeconds(1f);
		if(GameManager.Instance.levelComplete)
			yield break;

		if(shadowValue > 0.04f)
			yield break;

		if(!dieEventSent)
		{
			dieEventSent = true;
			// Invoked without a null check, so a subscriber must be attached.
			PlayerLifeBarIsZero();
			yield return new WaitForSeconds(1f);
			if(GameManager.Instance.dayCount > 0)
				RateMeManager.Instance.ShowWindow();
		}
	}

	IEnumerator DamageRoutine()
	{	
		if(barValue <= 0.3f)
		{
			ripple.Play();
		}
		
		if(targetVal >= 0.99f)
		{
			eyes.gameObject.SetActive(true);
		}
		else
		{
			eyes.gameObject.SetActive(false);
		}
		
		// Scaling white by the shadow fill dims every channel, including alpha. For example, 0.5
		// gives a half-bright, half-transparent glow.
		glow.color = shadowValue * Color.white;
		yield return new WaitForEndOfFrame();
	}
}
