/*
 * While DOTA mode is on, shows two tiles and leapfrogs them. Whenever one tile's background is
 * off-screen, that tile is moved one background length (29.75 units) beyond the other, in the
 * player's direction, so the pair keeps covering the view. Updates during the first 0.1 seconds
 * after load are skipped.
 */
using UnityEngine;

public class DOTAPeople : MonoBehaviour {

	[SerializeField]
	private GameObject t1;

	[SerializeField]
	private GameObject t2;

	private float BG_LENGTH;

	[SerializeField]
	private Transform bg1;

	[SerializeField]
	private Transform bg2;

	void Awake() {
		if (GameManager.Instance.enableDOTA) {
			t1.SetActive(true);
			t2.SetActive(true);
		}


		BG_LENGTH = 29.75f;
	}
	
	

	// Update is called once per frame
	void Update () {

		if (!GameManager.Instance.enableDOTA) return;
		if (Time.timeSinceLevelLoad < 0.1f) return;

		
		if(!bg1.renderer.isVisible) {
			Vector3 v1 = t1.transform.localPosition;
			
			if (Player.Instance._direction == PlayerDirection.Right) {
				// The exact comparison avoids rewriting a position already in place; for example,
				// with t2 at 30 and the player heading Right, t1 moves to 59.75.
				if (t1.transform.localPosition.x != t2.transform.localPosition.x + BG_LENGTH) {
					v1.x = t2.transform.localPosition.x + BG_LENGTH;
					t1.transform.localPosition = v1;
				}
			}

			if (Player.Instance._direction == PlayerDirection.Left) {
				if (t1.transform.localPosition.x != t2.transform.localPosition.x - BG_LENGTH) {
					v1.x = t2.transform.localPosition.x - BG_LENGTH;
					t1.transform.localPosition = v1;
				}
			}
		}
		
		if(!bg2.renderer.isVisible) {
			Vector3 v2 = t2.transform.localPosition;
			if (Player.Instance._direction == PlayerDirection.Right) {
				if (t2.transform.localPosition.x != t1.transform.localPosition.x + BG_LENGTH) {
					v2.x = t1.transform.localPosition.x + BG_LENGTH;
					t2.transform.localPosition = v2;
				}
			}
			
			if (Player.Instance._direction == PlayerDirection.Left) {
				if (t2.transform.localPosition.x != t1.transform.localPosition.x - BG_LENGTH) {
					v2.x = t1.transform.localPosition.x - BG_LENGTH;
					t2.transform.localPosition = v2;
				}
			}
		}
	}
}
