/*
 * Every 0.1 seconds, shows which side of the origin the player is on and the absolute x distance
 * to two decimals; x of exactly 0 reads as "West".
 */
using UnityEngine;
using System.Collections;

public class DistanceCounter : MonoBehaviour {

	public delegate void DistanceCounterEvents();
	public static event DistanceCounterEvents evDistanceCounter;
	
	[SerializeField]
	private TextMesh direction;

	[SerializeField]
	private TextMesh distance;

	// Use this for initialization
	void Start () {
		StartCoroutine("DistanceRoutine");
	}

	IEnumerator DistanceRoutine() {
		float pos = 0;

		do {
			pos = Player.Instance.transform.position.x;
			
			direction.text =( pos > 0 ? "East" : "West");
			distance.text = Mathf.Abs(pos).ToString("0.00") 
				+ " m";
			
			yield return new WaitForSeconds(0.1f);
		} while (true);
	}
	
}
