/*
 * A collectible jar. Touching a full jar raises the water-collected event, plus the vitality event
 * for vitality jars. It then empties the jar, launches its water ball and plays a size-specific
 * sound. Touching an empty jar only plays a sound. Static helpers map display names to sizes and
 * store each size's lock state in `PlayerPrefs`.
 */
using UnityEngine;
using System;

public class Jar : MonoBehaviour 
{
	public SpriteRenderer sprite;
	[SerializeField]
	private SpriteRenderer emptySprite;
	[SerializeField]
	private SpriteRenderer fullSprite;
	public Material emptyMat;
	public Material fullMat;
	public float value;
	public float maxValue;
	public bool isEmpty;
	public eJarSize size;
	public WaterBall waterball;
	
	public delegate void JarEvent(Jar jar);
	public static event JarEvent evWaterJarCollected;
	public static event JarEvent evVitalityJarCollected;
	
	void Start () 
	{
		sprite = GetComponentInChildren<SpriteRenderer>();
	}
	
	public void PlayerCollidesWithJar()
	{
		if(!isEmpty)
		{
			CollectWaterFromJar();
		}
		else
		{
			SFXManager.Instance.PlayClip("collidedEmptyJar");
		}
	}
	
	void CollectWaterFromJar()
	{
		// Both events are invoked without a null check, so each needs a subscriber attached when a
		// jar is collected. For example, `JarCounter` subscribes in `OnEnable`.
		evWaterJarCollected(this);
		if(eJarSize.Vitality == size)
			evVitalityJarCollected(this);

		value = 0;
		EmptyJar(true);
		if(null != waterball)
		{
			waterball.gameObject.SetActive(true);
			waterball.FlyWater(this);
		}

		switch(size)
		{
		case eJarSize.Small:
			SFXManager.Instance.PlayClip("smallJarCollected");
			break;
		case eJarSize.Medium:
			SFXManager.Instance.PlayClip("mediumJarCollected");
			break;
		case eJarSize.Large:
			SFXManager.Instance.PlayClip("largeJarCollected");
			break;
		case eJarSize.Vitality:
			SFXManager.Instance.PlayClip("smallJarCollected");
			break;
		default:
			break;
		}
	}
	
	public void EmptyJar(bool empty)
	{
		isEmpty = empty;
		// A full jar keeps a fixed angle, while an emptied one is free to rotate.
		rigidbody2D.fixedAngle = !empty;
		
		emptySprite.renderer.enabled = empty;
		fullSprite.renderer.enabled = !empty;
		// `sprite` always refers to whichever renderer is now shown, and `value` drops to 0 or
		// refills to `maxValue`.
		sprite = (empty) ? emptySprite : fullSprite;
		value = (empty)? 0 : maxValue;
	}
	
	public static eJarSize NameToSize(string name)
	{
		switch(name)
		{
		case "Medium Jar":
			return eJarSize.Medium;
		case "Large Jar":
			return eJarSize.Large;
		case "Vitality Jar":
			return eJarSize.Vitality;
		// Any other name, including "Small Jar", gives `Invalid`.
		default:
			return eJarSize.Invalid;
		}
	}
	
	public static bool IsUnlocked(string name)
	{
		return IsUnlocked(NameToSize(name));
	}
	
	public static void Unlock(string name)
	{
		Unlock(NameToSize(name));
	}
	
	public static void Lock(string name)
	{
		Lock(NameToSize(name));
	}
	
	public static bool IsUnlocked(eJarSize size)
	{
		// The key is the enum name plus " Jar", for example `Medium` becomes "Medium Jar",
		// matching the names `NameToSize` accepts. A missing key reads as locked.
		string str = Enum.GetName(typeof(eJarSize), size) + " Jar";
		
		return (PlayerPrefs.GetString(str,"Locked") == "Unlocked");
	}
	
	public static void Unlock(eJarSize size)
	{
		string str = Enum.GetName(typeof(eJarSize), size) + " Jar";
		PlayerPrefs.SetString(str,"Unlocked");
	}
	
	public static void Lock(eJarSize size)
	{
		string str = Enum.GetName(typeof(eJarSize), size) + " Jar";
		PlayerPrefs.SetString(str,"Locked");
	}
}
