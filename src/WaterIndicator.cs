/*
 * Shows arrow sprites at the left and right that point to water jars or to the house. Once no jars
 * remain, the indicator moves up and an arrow points toward the house while the house sprite is
 * off screen. Otherwise each frame scans JarPoolManager's jars to decide, for each side, whether
 * to show yesWater, hide the arrow, or pulse noWater through DisplaySprite.
 */
using UnityEngine;
using System.Collections;

public class WaterIndicator : MonoBehaviour 
{
	[SerializeField] SpriteRenderer houseSprite = null;
	Vector3 oldPos;
	[SerializeField] Sprite yesWater = null;
	[SerializeField] Sprite noWater = null;
	bool noWaterRightDisplayed = false;
	bool noWaterLeftDisplayed = false;
	public SpriteRenderer left;
	public SpriteRenderer right;
	public Sprite waterArrow;
	public Sprite houseArrow;

	Transform house;
	GameObject[] jarList;

	void Start () 
	{
		house = GameObject.FindGameObjectWithTag("House").transform;
		oldPos = transform.localPosition;
	}

	// Update is called once per frame
	void Update ()
	{ 
		if(GameManager.Instance.remainingJars == 0)
		{
			transform.localPosition = oldPos + Vector3.up * 2.5f;
			// Both arrows are hidden, then the one toward the house is shown while the house sprite
			// is off screen.
			left.renderer.enabled = right.renderer.enabled = false;
			if(Player.Instance.transform.position.x < house.position.x && !houseSprite.renderer.isVisible)
			{
               	right.renderer.enabled = true;
                right.sprite = houseArrow;
			}
			else if(Player.Instance.transform.position.x > house.position.x && !houseSprite.renderer.isVisible)
			{
				left.renderer.enabled = true;
				left.sprite = houseArrow;
			}
            return;
		}
		else
		{
			transform.localPosition = oldPos;
		}


		bool foundJarOnRight = false;
		bool foundJarOnLeft = false;
		bool noNearJarOnRight = false;
		bool noNearJarOnLeft = false;


		// On each side, jars are tested in list order until one qualifies: its data is not empty
		// and it either has no live Jar or the live Jar is off screen and holds water.
		// noNearJarOn* becomes true if a jar that does not qualify comes before that point.
		foreach(JarData j in JarPoolManager.Instance.jars)
		{
			if(j.horizontalPosition > Player.Instance.transform.position.x)
			{
				if(!foundJarOnRight)
				{
					if(!j.isEmpty && ((j.jar == null) || (!j.jar.sprite.renderer.isVisible && !j.jar.isEmpty)))
					{
						foundJarOnRight = true;
						continue;
					}
					else
					{
						noNearJarOnRight = true;
					}
				}
			}

			if(j.horizontalPosition < Player.Instance.transform.position.x)
			{
				if(!foundJarOnLeft)
				{
					if(!j.isEmpty && ((j.jar == null) || (!j.jar.sprite.renderer.isVisible && !j.jar.isEmpty)))
					{
						foundJarOnLeft = true;
						continue;
					}
					else
					{
						noNearJarOnLeft = true;
					}
				}
			}
		}
		
		
		// If noWater is showing and nothing was found, it is left alone. A find switches the arrow
		// to yesWater. While yesWater shows and nothing is found, the arrow pulses noWater if the
		// player is moving right and no jar that fails to qualify came first; otherwise it is
		// hidden.
		if(right.sprite == noWater && !foundJarOnRight)
		{
			
		}
		else if((right.sprite == noWater || right.renderer.enabled == false) && foundJarOnRight)
		{
			right.sprite = yesWater;
			right.renderer.enabled = true;
		}
		else if(right.sprite != yesWater || !foundJarOnRight)
		{
			if(right.sprite == yesWater && !noNearJarOnRight && Player.Instance._direction == PlayerDirection.Right)
			{
				StartCoroutine(DisplaySprite(right, noWater));
			}
			else if(right.sprite == yesWater && !foundJarOnRight)
			{
				right.renderer.enabled = false;
			}
		}
		
		if(left.sprite == noWater && !foundJarOnLeft)
		{
			
		}
		else if((left.sprite == noWater || left.renderer.enabled == false) && foundJarOnLeft)
		{
			left.sprite = yesWater;
			left.renderer.enabled = true;
		}
		else if(left.sprite != yesWater || !foundJarOnLeft)
		{
			if(left.sprite == yesWater && !noNearJarOnLeft && Player.Instance._direction == PlayerDirection.Left)
			{
				StartCoroutine(DisplaySprite(left, noWater));
			}
			else if(left.sprite == yesWater && !foundJarOnLeft)
			{
				left.renderer.enabled = false;
			}
		}
	}

	/// <summary>
	/// Each side runs at most one pulse at a time, guarded by its own flag. For 5 s the scale
	/// swings between 1 and 2 at 1 Hz. Alpha follows 1 minus an exponential ease-in, so it stays
	/// nearly opaque until close to the end. Afterwards the arrow is hidden and reset.
	/// </summary>
	private IEnumerator DisplaySprite(SpriteRenderer r, Sprite s)
	{
		if(r == right)
		{
			if(noWaterRightDisplayed)
				yield break;

			noWaterRightDisplayed = true;
		}

		if(r == left)
		{
			if(noWaterLeftDisplayed)
				yield break;

			noWaterLeftDisplayed = true;
		}

		r.renderer.enabled = true;
		r.sprite = s;

		float startTime = Time.time;
		float duration = 5.0f;
		Color c = Color.white;
		while((Time.time - startTime) < duration)
		{
			float ease = Easing.ExpoEaseIn((Time.time - startTime), 0, 1, duration);
			r.transform.localScale = 0.5f * (1 + Mathf.Sin(2 * Mathf.PI * (Time.time - startTime))) * Vector3.one + Vector3.one;
			c.a = 1-ease;
			r.color = c;

			yield return new WaitForEndOfFrame();
		}

		c.a = 1;
		r.color = c;
		r.renderer.enabled = false;
		r.transform.localScale = Vector3.one;

		if(r == right)
		{
			noWaterRightDisplayed = false;
		}
		else if(r == left)
		{
			noWaterLeftDisplayed = false;
		}
	}
}
