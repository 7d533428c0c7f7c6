/*
 * Shows the number of jars still to collect. `Reset` takes the starting count from
 * `GameManager.remainingJars`, and every water-jar-collected event decrements it. `Instance` finds
 * the scene's counter on first use.
 */
using UnityEngine;

public class JarCounter : MonoBehaviour 
{
	public float targetCount;
	public float remainingCount;
	private TextMesh text;
	
	private static JarCounter _instance;
	
	public void Reset()
	{
		text = GetComponent<TextMesh>();
		targetCount = GameManager.Instance.remainingJars;
		remainingCount = targetCount;
		text.text = remainingCount+"";
	}

	// Use this for initialization
	void Start () 
	{
		Reset();
	}

	void OnEnable()
	{
		Jar.evWaterJarCollected += HandleevWaterJarCollected;
		targetCount = GameManager.Instance.remainingJars;
	}
	
	void OnDisable()
	{
		Jar.evWaterJarCollected -= HandleevWaterJarCollected;
	}

	void HandleevWaterJarCollected (Jar jar)
	{
		remainingCount--;
		// Only the display is floored at zero; `remainingCount` itself can go negative.
		text.text = ((remainingCount < 0 ? 0: remainingCount) + "");
	}

	public static JarCounter Instance 
	{
		get 
		{
			if (null == _instance) 
			{
				_instance = GameObject.FindObjectOfType<JarCounter>();
			} 
			return _instance;
		}
	}
}
