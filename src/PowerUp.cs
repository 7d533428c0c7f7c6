/*
 * Base class for button-triggered power-ups. A subclass calls ShowSprite, which raises
 * evPowerUpActivated and plays a 4 s icon animation, then starts CoolDownRoutine, which starts
 * DurationRoutine. CoolDownRoutine refills the button material's _Fill over coolDown and then
 * spins the button once. DurationRoutine sets isActive, grows the sparkle, drains
 * loadingMaterial's _Fill, shrinks the sparkle and raises evPowerUpDeactivated. OnEnable finds the
 * UI button by the "Button_" prefix plus this object's name, so the name must match the button and
 * the unlock key.
 */
using System.Collections;
using UnityEngine;

public abstract class PowerUp : MonoBehaviour
{
	public delegate void PowerUpEvents(PowerUp p);

	public static event PowerUpEvents evPowerUpActivated;
	public static event PowerUpEvents evPowerUpDeactivated;

	public bool onCoolDown;
	public float coolDown = 1f;
	public float duration;
	public bool isActive;

	[SerializeField]
	private Material loadingMaterial;

	[SerializeField]
	private SpriteRenderer powerUpSprite;
	public Sprite sprite;

	[SerializeField]
	private Material buttonMaterial;

	[SerializeField]
	private Transform sparkle;

	public abstract void ActivatePowerUp();

	/// <summary>
	/// Shows the button full and the loading bar empty. It runs on both enable and disable.
	/// </summary>
	protected void Reset()
	{
		buttonMaterial.SetFloat("_Fill",1f);
		if(loadingMaterial != null)
		{
			loadingMaterial.SetFloat("_Fill",0f);
		}
	}

	private IEnumerator CoolDownRoutine()
	{
		StartCoroutine("DurationRoutine");
		float startTime = Time.time;
		onCoolDown = true;
		// Each 0.2 s step subtracts dt×(origCooldown/coolDown). If coolDown changes midway from 10
		// to 5, each step takes 0.4, which doubles the rate. The fill therefore moves in steps: a
		// 1 s cooldown gives 5.
		float remainingTime = coolDown;
		float origCooldown = coolDown;
		float dt = 0.2f;

		while(remainingTime > 0f)
		{
			buttonMaterial.SetFloat("_Fill",1f - remainingTime/origCooldown);
			yield return new WaitForSeconds(dt);
			remainingTime -= dt*(origCooldown/coolDown);
		}
		buttonMaterial.SetFloat("_Fill",1f);
		onCoolDown = false;

		startTime = Time.time;
		// The button is the sparkle's parent. It spins 360° about z with quad easing over 0.5 s,
		// then snaps back to zero.
		Transform button = sparkle.parent;
		Vector3 euler = Vector3.forward * 360f;
		while(Time.time - startTime < 0.5f)
		{
			float ease = Easing.QuadEaseInOut(Time.time - startTime,0f,1f,0.5f);
			button.eulerAngles = euler *ease;
			yield return new WaitForEndOfFrame();
		}
		button.eulerAngles = Vector3.zero;
	}

	private IEnumerator DurationRoutine()
	{
		isActive = true;
		float enterDuration = 0.15f,exitDuration = 0.3f;
		float startTime = Time.time;
		sparkle.gameObject.SetActive(true);
		float ease;
		while(Time.time - startTime < enterDuration)
		{
			ease = Easing.ExpoEaseOut(Time.time - startTime,0f,1f,enterDuration);
			sparkle.localScale = ease * Vector3.one;
			yield return new WaitForEndOfFrame();
		}

		// The entry animation's 0.15 s counts toward duration, with a floor at 0. A duration of 5
		// drains the bar for 4.85 s. isActive stays true through the 0.3 s exit.
		float remainingTime = duration - enterDuration;
		remainingTime = remainingTime > 0? remainingTime : 0;

		startTime = Time.time;
		while(Time.time - startTime < remainingTime)
		{
			if(loadingMaterial != null)
			{
				loadingMaterial.SetFloat("_Fill",1f - (Time.time - startTime)/remainingTime);
			}
			yield return new WaitForEndOfFrame();
		}
		if(loadingMaterial != null)
		{
			loadingMaterial.SetFloat("_Fill",0f);
		}

		startTime = Time.time;
		ease = 0f;
		while(Time.time - startTime < exitDuration)
		{
			ease = Easing.ExpoEaseIn(Time.time - startTime,0f,1f,exitDuration);
			sparkle.localScale = (1f - ease) *Vector3.one;
			yield return new WaitForEndOfFrame();
		}
		isActive = false;
		sparkle.gameObject.SetActive(false);
		evPowerUpDeactivated(this);
	}

	protected void ShowSprite()
	{
		evPowerUpActivated(this);
		StartCoroutine("ShowSpriteRoutine");
	}

	/// <summary>
	/// Over 4 s, the icon's scale grows toward 5 with expo easing while its alpha falls as
	/// (1-ease)².
	/// </summary>
	private IEnumerator ShowSpriteRoutine()
	{
		powerUpSprite.sprite = sprite;
		powerUpSprite.renderer.enabled = true;
		float startTime = Time.time;
		float duration = 4f;
		Vector3 scale = new Vector3(5f,5f,1f);
		Color c = powerUpSprite.color;
		while(Time.time - startTime < duration)
		{
			float ease = Easing.ExpoEaseOut(Time.time - startTime,0f,1f,duration);
			c.a = (1f - ease)*(1f - ease);
			powerUpSprite.transform.localScale = ease * scale;
			powerUpSprite.color = c;
			yield return new WaitForEndOfFrame();
		}
		powerUpSprite.renderer.enabled = false;
	}

	private void OnEnable()
	{
		Reset();
		sparkle = GameObject.Find("Button_" + gameObject.name).transform.GetChild(0);
		sparkle.gameObject.SetActive(false);
		Hide();
		evPowerUpActivated += HandleevPowerUpActivated;
	}

	private void Hide()
	{
		if(!PowerUpManager.IsUnlocked(gameObject.name))
		{
			GameObject.Find("Button_"+gameObject.name).SetActive(false);
		}
	}

	private void OnDisable()
	{
		Reset();
		evPowerUpActivated -= HandleevPowerUpActivated;
	}

	/// <summary>
	/// Stops this power-up's icon animation whenever a different power-up activates.
	/// </summary>
	private void HandleevPowerUpActivated (PowerUp p)
	{
		if(p != this)
		{
			StopCoroutine("ShowSpriteRoutine");
		}
	}
}
