/*
 * Routes power-up button clicks to the matching power-up component, and keeps each power-up's
 * locked or unlocked state in PlayerPrefs. Start gathers the six power-up components. OnEnable and
 * OnDisable attach and detach the static GUIButton and Checkpoint handlers. HandleButtonClicked
 * compares the button name with fixed strings and activates that power-up only while its
 * onCoolDown is false. Unlock and Lock save the state and then show or hide the related button.
 */
using UnityEngine;
using System.Collections.Generic;

public class PowerUpManager : MonoBehaviour 
{
	private static PowerUpManager _instance;
	public delegate void PowerUpManagerEvents();
	public static event PowerUpManagerEvents evPowerUpManager;
	
	[SerializeField]
	private PowerUpPisces pisces;
	[SerializeField]
	private PowerUpTaurus taurus;
	[SerializeField]
	private PowerUpCancer cancer;
	[SerializeField]
	private PowerUpVirgo virgo;
	[SerializeField]
	private PowerUpCapricorn capricorn;
	[SerializeField]
	private PowerUpSagittarius sagittarius;
	
	[SerializeField]
	private List<GUIButton> powerUpButtons;
	
	/// <summary>
	/// On first read, finds the scene object named PowerUpManager and caches its component for
	/// later reads.
	/// </summary>
	public static PowerUpManager Instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = GameObject.Find("PowerUpManager").GetComponent<PowerUpManager>();
			}
			
			return _instance;
		}
	}

	void Start () 
	{
		// These lookups replace the inspector assignments, so the power-ups must sit on this
		// object or its children.
		pisces = GetComponentInChildren<PowerUpPisces>();
		taurus = GetComponentInChildren<PowerUpTaurus>();
		virgo = GetComponentInChildren<PowerUpVirgo>();
		capricorn = GetComponentInChildren<PowerUpCapricorn>();
		cancer = GetComponentInChildren<PowerUpCancer>();
		sagittarius = GetComponentInChildren<PowerUpSagittarius>();
	}

	void Update () 
	{
		
	}
	
	void OnEnable()
	{
		// Both events are static, so the handlers must be removed in OnDisable or a disabled
		// manager would still receive them.
		GUIButton.ButtonClicked += HandleButtonClicked;
		Checkpoint.evCheckpointReached += HandleevCheckpointReached;
	}
	
	void OnDisable()
	{
		GUIButton.ButtonClicked -= HandleButtonClicked;
		Checkpoint.evCheckpointReached -= HandleevCheckpointReached;
	}
	
	void HandleButtonClicked (string name)
	{
		// Names must match exactly. Any other name does nothing here, and a press during cooldown
		// is ignored.
		if(name == "Taurus")
		{
			if(!taurus.onCoolDown)
			{
				taurus.ActivatePowerUp();
			}
			else
			{
				
			}
		}
		else if (name == "Pisces")
		{
			if(!pisces.onCoolDown)
			{
				pisces.ActivatePowerUp();
			}
			else
			{
				
			}
		}
		else if (name == "Virgo")
		{
			if(!virgo.onCoolDown)
			{
				virgo.ActivatePowerUp();
			}
			else
			{
				
			}
		}
		else if (name == "Capricorn")
		{
			if(!capricorn.onCoolDown)
			{
				capricorn.ActivatePowerUp();
			}
			else
			{
				
			}
		}
		else if (name == "Cancer")
		{
			if(!cancer.onCoolDown)
			{
				cancer.ActivatePowerUp();
			}
			else
			{
				
			}
		}
		else if (name == "Sagittarius")
		{
			if(!sagittarius.onCoolDown)
			{
				sagittarius.ActivatePowerUp();
			}
			else
			{
				
			}
		}		
	}		
	
	void HandleevCheckpointReached (string name)
	{
		
	}
	
	public static bool IsUnlocked(string powerup_name)
	{
		// With no saved value the default "Locked" is returned, so an unsaved power-up counts as
		// locked.
		return (PlayerPrefs.GetString(powerup_name, "Locked") == "Unlocked");
	}
	
	// unlock normal powerup (by string)
	public void Unlock(string powerup_name)
	{
		// Both branches save "Unlocked". Only a button found by buttonName in the serialized list
		// is shown and passed to GUIElementFixer.Fix.
		GUIButton found = powerUpButtons.Find(i => i.buttonName == powerup_name);
		if (found != null)
		{
			PlayerPrefs.SetString(powerup_name, "Unlocked");
			found.gameObject.SetActive(true);
			GUIElementFixer.Fix(found.gameObject);
		}
		else
		{
			// if not active yet, just save
			PlayerPrefs.SetString(powerup_name, "Unlocked");
		}
	}
	
	// lock normal powerup
	public static void Lock(string powerup_name)
	{
		// The state is saved before the lookup, so it holds even when no button is found.
		PlayerPrefs.SetString(powerup_name, "Locked");
		// Find only sees active objects, so a button already hidden or missing is left alone.
		GameObject button = GameObject.Find("Button_" + powerup_name);
		if(button != null)
			button.SetActive(false);
	}
}
