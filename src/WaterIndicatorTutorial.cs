/*
 * Shows pulsing left and right arrows pointing toward things the camera cannot see. While full
 * jars remain, an arrow lights on each side that holds an offscreen full jar. Once the shared
 * remaining-jar count reaches zero, the indicator rises and points toward the house instead, but
 * only while the house sprite is offscreen. Reset runs on enable and rebuilds that count from the
 * tagged jars. Start stores the resting position that the raised offset is added to.
 */
using UnityEngine;

public class WaterIndicatorTutorial : MonoBehaviour {

	[SerializeField]
	private SpriteRenderer houseSprite;
	private Vector3 oldPos = new Vector3();



	public SpriteRenderer left;
	public SpriteRenderer right;
	public Sprite waterArrow;
	public Sprite houseArrow;

	public bool scaleAnim = true;

	private Transform house;
	[SerializeField]
	private GameObject[] jarList = null;


	void Start () {
		house = GameObject.FindGameObjectWithTag ("House").transform;
		oldPos = transform.localPosition;
	}
	

	void Update () {
		if (scaleAnim) {
			// The scale runs from 1 up to 1.5 and back every 2/3 s, because the absolute value
			// halves the sine's 4/3 s period; for example, at t = 1/3 s the sine is 1, giving 1.5.
			right.transform.localScale = (0.5f * Mathf.Abs (Mathf.Sin (1.5f * Mathf.PI * Time.time)) + 1) * Vector3.one;
			left.transform.localScale = right.transform.localScale;
		} else {
			right.transform.localScale = Vector3.one;
			left.transform.localScale = Vector3.one;
		}

		// Both arrows are hidden every frame, so an arrow only shows when a branch below turns it
		// on.
		right.renderer.enabled = false;
		left.renderer.enabled = false;

		if (GameManager.Instance.remainingJars == 0) {
			transform.localPosition = oldPos + Vector3.up * 2.5f;
		
			// If the player's x equals the house's x, neither arrow lights.
			if (Player.Instance.transform.position.x < house.position.x && !houseSprite.renderer.isVisible) {
				right.renderer.enabled = true;
				right.sprite = houseArrow;
			} else if (Player.Instance.transform.position.x > house.position.x && !houseSprite.renderer.isVisible) {
				left.renderer.enabled = true;
				left.sprite = houseArrow;
			}

			return;
		}
		transform.localPosition = oldPos;

		// Both arrows can light at once when hidden full jars lie on both sides of the player.
		foreach (GameObject g in jarList) {
			Jar j = g.GetComponent<Jar> ();
			if (j.sprite.isVisible || j.isEmpty)
				continue;
			if (g.transform.position.x > Player.Instance.transform.position.x) {
				right.renderer.enabled = true;
			}
			if (g.transform.position.x < Player.Instance.transform.position.x) {
				left.renderer.enabled = true;
			}

		}
	
	}
	

	void OnEnable(){ 
		Reset ();
	}


	public void Reset() {
		jarList = GameObject.FindGameObjectsWithTag ("Jar");
		// The count is zeroed before recounting so that repeated enables never add up.
		GameManager.Instance.remainingJars = 0;
		
		foreach (GameObject g in jarList) {
			Jar j = g.GetComponent<Jar> ();
			if (j.isEmpty) 
				continue;
			GameManager.Instance.remainingJars += 1; 
		}
		
	}

}
