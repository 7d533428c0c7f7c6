/*
 * Base class for jar power-ups. Activating one raises a static event carrying its type, restarts
 * the subclass's timed routine and fades the material tinted on the object tagged "LifebarWater"
 * to this power-up's color. Every enabled instance listens to that event and stops its own routine
 * when a different type activates. Subclasses end the effect by calling DeactivateJarPowerUp and
 * fading the water back. Disabling an instance restores the default tint.
 */
using UnityEngine;
using System.Collections;

public abstract class JarPowerUp : MonoBehaviour
{
	[SerializeField]
	protected Color waterColor;
	private Color destCol;

	public float duration;
	public bool isActive;

	[SerializeField]
	private eJarPowerUpType type;

	public delegate void JarPowerUpEvents(eJarPowerUpType type);
	public static event JarPowerUpEvents evJarPowerUpActivated;
	public static event JarPowerUpEvents evJarPowerUpDeactivated;

	private void Start()
	{
	}

	private void Update()
	{
		
	}

	public void ActivateJarPowerUp()
	{
		// The event is raised before this routine starts, so instances of other types stop theirs
		// first. This instance ignores the event because the type matches.
		evJarPowerUpActivated(type);
		// Stopping every coroutine also cancels a running color fade, and ChangeWaterColor then
		// restarts it.
		StopAllCoroutines();
		StartCoroutine("JarPowerUpRoutine");
		
		ChangeWaterColor(waterColor);
	}

	protected abstract IEnumerator JarPowerUpRoutine();

	public void DeactivateJarPowerUp()
	{
		evJarPowerUpDeactivated(type);
	}

	protected void ChangeWaterColor(Color c)
	{
		destCol = c;
		StopCoroutine("ChangeCOlorROutine");
		StartCoroutine("ChangeCOlorROutine");
	}

	/// <summary>
	/// Fades linearly over 0.5 s. At ease 0.25 the tint is 75% start color and 25% destination. It
	/// writes the shared material, so every renderer using that material shows the tint.
	/// </summary>
	private IEnumerator ChangeCOlorROutine()
	{
		float startTime = Time.time;
		float duration = 0.5f;
		GameObject waterSprite = GameObject.FindGameObjectWithTag("LifebarWater");
		Color startCol = waterSprite.renderer.sharedMaterial.GetColor("_Tint");
		Color temp = destCol - startCol;
		while(Time.time - startTime < duration)
		{
			float ease = Easing.Linear(Time.time - startTime,0f,1f,duration);
			temp = destCol - (destCol - startCol)*(1f - ease);
			waterSprite.renderer.sharedMaterial.SetColor("_Tint",temp);
			yield return new WaitForEndOfFrame();
		}
		// The loop ends before ease reaches 1, so the exact destination color is set here.
		waterSprite.renderer.sharedMaterial.SetColor("_Tint",destCol);
	}

	private void OnEnable()
	{
		evJarPowerUpActivated += HandleevJarPowerUpActivated;
	}

	private void OnDisable()
	{
		evJarPowerUpActivated -= HandleevJarPowerUpActivated;
		GameObject g = GameObject.FindGameObjectWithTag("LifebarWater");
		if(g!=null)
		{
			// This is the same default tint that JarVitality fades back to.
			g.renderer.sharedMaterial.SetColor("_Tint",new Color(0.2f,0.6f,1f,1f));
		}
	}

	private void HandleevJarPowerUpActivated (eJarPowerUpType _type)
	{
		if(_type == type)return;
		StopCoroutine("JarPowerUpRoutine");
	}
}
