/*
 * Forwards each vitality-jar-collected event to the child `JarVitality`, subscribing only while
 * enabled. `Instance` looks up the object named "JarPowerUpManager" on first use.
 */
using UnityEngine;

public class JarPowerUpManager : MonoBehaviour 
{
	private static JarPowerUpManager _instance;
	
	public static JarPowerUpManager Instance 
	{
		get 
		{
			if (_instance == null) 
			{
				_instance = GameObject.Find ("JarPowerUpManager").GetComponent<JarPowerUpManager> ();
			}
			return _instance;
		}
	}

	[SerializeField]
	private JarVitality vitality;
	// Use this for initialization
	void Start () 
	{
		// The child lookup replaces any reference assigned in the inspector.
		vitality = GetComponentInChildren<JarVitality>();
	}

	void OnEnable()
	{
		Jar.evVitalityJarCollected += HandleevVitalityJarCollected;
	}
	
	void OnDisable()
	{
		Jar.evVitalityJarCollected -= HandleevVitalityJarCollected;
	}
	
	void HandleevVitalityJarCollected (Jar jar)
	{
		vitality.ActivateJarPowerUp();
	}
}
