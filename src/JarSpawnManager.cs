/*
 * Instantiates `dayCount * 3` jars from three prefabs, chosen with equal odds, and sets
 * `GameManager.remainingJars` to that count. Positions alternate left and right of the origin as
 * in `JarPoolManager`, but without the plus or minus 10 push.
 */
using UnityEngine;

public class JarSpawnManager : MonoBehaviour 
{
	public GameObject smallJarPrefab;
	public GameObject mediumJarPrefab;
	public GameObject largeJarPrefab;
	
	void Awake()
	{
		SpawnJars();
	}
	
	void SpawnJars()
	{
		int totalJars = GameManager.Instance.dayCount * 3;
		for(int i = 0; i < totalJars; i++)
		{
			// The integer overload excludes its maximum, so the result is 0, 1 or 2.
			int randomjar = Random.Range(0,3);
			switch(randomjar)
			{
			case 0:
				setJars(i,5,5,smallJarPrefab);
				break;
			case 1:
				setJars(i,8,6,mediumJarPrefab);
				break;
			case 2:
				setJars(i,10,8,largeJarPrefab);
				break;
			default:
				break;
			}
		}
		GameManager.Instance.remainingJars = totalJars;
	}
	
	void setJars(int index,int spacing, int offset, GameObject jarPrefab)
	{
		float sign = (index%2 == 0) ? -1 : 1;
		Vector3 pos = new Vector3((index * spacing+offset) * sign, 10,0f);
		pos.y = HillsGenerator.GetHeightAtPoint(pos);
		GameObject jar = (GameObject)Instantiate(jarPrefab, pos, Quaternion.identity);
		jar.SetActive(true);
	}
}
