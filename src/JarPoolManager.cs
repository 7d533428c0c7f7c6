/*
 * Spawns the day's jars from a fixed pool of child `Jar` objects and recycles them by distance.
 * `Awake` pools and hides each child jar, then `SpawnJars` places the day's jars and sets
 * `GameManager.remainingJars`. Each frame, `CheckNearbyJars` releases jars the player has left
 * behind and re-takes one of the same size when the player returns. Each jar's `JarData` record
 * keeps its position and empty state in between.
 */
using UnityEngine;

using System.Collections.Generic;

public class JarPoolManager : MonoBehaviour
{	
	private static JarPoolManager _instance;

	public static JarPoolManager Instance
	{
		get {
			if (_instance == null) {
				_instance = GameObject.Find ("JarPoolManager").GetComponent<JarPoolManager> ();
			}
			return _instance;
		}
	}

	[SerializeField]
	private List<Jar> jarPool = new List<Jar> ();
	[SerializeField]
	public List<Jar> activeJars = new List<Jar>();

	[SerializeField]
	public List<JarData> jars = new List<JarData>();

	private float rightOffset = 0f;
	private float leftOffset = 0f;

	[SerializeField]
	private float distanceTrigger = 20f;

	void Awake()
	{
		foreach(Jar jar in this.GetComponentsInChildren<Jar>())
		{
			jarPool.Add(jar);
			jar.gameObject.SetActive(false);
		}
		
		SpawnJars();
	}
	
	eJarSize RandomizeJars(List<eJarSize> sizes) 
	{
		return sizes[UnityEngine.Random.Range(0,sizes.Count)];
	}

	void SpawnJars()
	{
		// Three jars per day. For example, day 2 gives 6 jars; day 0 would give none and is raised
		// to 1.
		int jarCount = GameManager.Instance.dayCount * 3;
		if(0 == jarCount) jarCount = 1;

		List<eJarSize> jarSizes = new List<eJarSize>();
		// Small, and Medium and Large when unlocked, are each listed twice, but Vitality only
		// once. With all four unlocked, Vitality has a 1 in 7 chance per jar.
		jarSizes.Add(eJarSize.Small);
		jarSizes.Add(eJarSize.Small);
		if(Jar.IsUnlocked(eJarSize.Medium))
		{
			jarSizes.Add(eJarSize.Medium);
			jarSizes.Add(eJarSize.Medium);
		}
		
		if(Jar.IsUnlocked(eJarSize.Large))
		{
			jarSizes.Add(eJarSize.Large);
			jarSizes.Add(eJarSize.Large);
		}
		if(Jar.IsUnlocked(eJarSize.Vitality))
		{
			jarSizes.Add(eJarSize.Vitality);
		}

		for(int i = 0; i < jarCount; i++)
		{
			eJarSize jarSize = RandomizeJars(jarSizes);
			
			switch(jarSize)
			{
			case eJarSize.Small:
				PositionJar(i,5,5, eJarSize.Small);
				break;
			case eJarSize.Medium:
				PositionJar(i,8,6, eJarSize.Medium);
				break;
			case eJarSize.Large:
				PositionJar(i,10,8, eJarSize.Large);
				break;
			case eJarSize.Vitality:
				PositionJar(i,10,8, eJarSize.Vitality);
				break;
			default:
				break;
			}
		}
		GameManager.Instance.remainingJars = jarCount;
	}
	
	void PositionJar(int index, float spacing, float offset, eJarSize size)
	{
		// Even indexes go left and odd indexes go right. For example, index 0 small is placed at
		// (0*5+5)*-1 = -5, and index 1 small at 10.
		float sign = (index%2 == 0) ? -1 : 1;
		Vector3 pos = new Vector3((index * spacing+offset) * sign, 100,0.2f);
		
		// The first jar on a side that lands inside plus or minus 10 is pushed out to 10, and that
		// shift is added to later jars on the same side. For example, -5 becomes -10 with
		// `leftOffset` -5, so a later left jar at -21 moves to -26.
		if(pos.x >=0)
		{
			if(pos.x < 10 && rightOffset == 0)
			{
				rightOffset = 10 - pos.x;
				pos.x = 10;
			}
			else
				pos.x += rightOffset;
		}
		else if(pos.x < 0)
		{
			if(pos.x > -10 && leftOffset == 0)
			{
				leftOffset = -10 - pos.x;
				pos.x = -10;
			}
			else
				pos.x += leftOffset;
		}
		
		// The y of 100 serves only as the start of the lookup and is replaced by the hill height
		// here.
		pos.y = HillsGenerator.GetHeightAtPoint(pos);
		
		JarData data = new JarData();
		data.size = size;
		data.isEmpty = false;
		data.horizontalPosition = pos.x;
		// Can be null when no pooled jar of that size is free. The record is kept and still
		// counted in `remainingJars`.
		data.jar = ActivateJar(size, false, pos);
		jars.Add(data);
	}

	private Jar ActivateJar(eJarSize size, bool isEmpty, Vector3 position)
	{
		// Only jars still in the pool are candidates, because active jars are removed from
		// `jarPool`.
		Jar jar = jarPool.Find (delegate(Jar j) {return j.size == size;});

		if (jar) 
		{
			jar.transform.position = position;
			jar.gameObject.SetActive (true);
			jar.EmptyJar (isEmpty);
			jarPool.Remove (jar);
			activeJars.Add (jar);
			return jar;

		}
		return null;
	}
	
	private void DeactivateJar(Jar jar)
	{
		if (jar!=null)
		{
			jar.gameObject.SetActive(false);
			jarPool.Add(jar);
			activeJars.Remove(jar);
		}
	}

	private void CheckNearbyJars()
	{
		//check if player is near any jar
		float distance = 0;
		foreach(JarData data in jars)
		{
			if(null != data.jar)
			{
				// The recorded position follows the live jar, so a jar that has moved is
				// re-spawned where it was left.
				data.horizontalPosition = data.jar.transform.position.x;
			}
			distance = Mathf.Abs(data.horizontalPosition - Player.Instance.transform.position.x);
			// The `hidden` flag makes each crossing of `distanceTrigger` act once, not on every
			// frame.
			if(distance >= distanceTrigger && !data.hidden)
			{			
				data.hidden = true;
				if(null != data.jar)
				{
					// The empty state is saved so a jar that was already collected returns empty.
					data.isEmpty = data.jar.isEmpty;
					DeactivateJar(data.jar);
					data.jar.waterball.StopParticles();
					data.jar = null;
				}
			}
			else if(distance < distanceTrigger && data.hidden)
			{
				data.hidden = false;
				Vector3 pos = new Vector3(data.horizontalPosition,100f,0f);
				pos.y = HillsGenerator.GetHeightAtPoint(pos);
				// Stays null when the pool has no free jar of that size, as at load.
				data.jar = ActivateJar(data.size, data.isEmpty, pos);
				if(null != data.jar)
					data.jar.waterball.StopParticles();
			}
		}	
	}
	
	void Update()
	{
		CheckNearbyJars();
	}
}
