/*
 * Loops two background tiles of width BG_LENGTH. Whenever a tile's renderer is not visible, that
 * tile is moved to sit just beyond the other tile on the side the player faces, so the pair
 * leapfrogs without end.
 */
using UnityEngine;

public class BackgroundManager : MonoBehaviour {
	
	private static BackgroundManager _instance;
	public static BackgroundManager Instance {
		get {
			if (_instance == null) {
				_instance = GameObject.Find("BackgroundManager").GetComponent<BackgroundManager>();
			}
			return _instance;
		}
	}
	
	[SerializeField] private Transform bg1;
	[SerializeField] private Transform bg2;
	/// <summary>
	/// Tile width in local units; Start places bg2 one width to the right of bg1.
	/// </summary>
	private float BG_LENGTH;
	
	void Start() {
		BG_LENGTH = 10.23835f;
		bg1.localPosition = new Vector3(0f, 0f, 0f);
		bg2.localPosition = new Vector3(BG_LENGTH, 0f, 0f);
	}
	
	void Update() {
		// No tile moves during the first 0.1 seconds after a level load, so the layout from Start
		// holds for at least that long.
		if (Time.timeSinceLevelLoad < .1f)
			return;
		if (!bg1.renderer.isVisible) {	// check background 1 visibility
			Vector3 position = bg1.transform.localPosition;
			if (Player.Instance._direction == PlayerDirection.Right) {
				// The inequality stops a tile already in place from being rewritten; e.g. with bg2
				// at 10.23835 and the player facing right, bg1 moves to 20.4767.
				if (bg1.transform.localPosition.x != bg2.transform.localPosition.x + BG_LENGTH) {
					position.x = bg2.transform.localPosition.x + BG_LENGTH;
					bg1.transform.localPosition = position;
				}
			} else if (Player.Instance._direction == PlayerDirection.Left) {
				if (bg1.transform.localPosition.x != bg2.transform.localPosition.x - BG_LENGTH) {
					position.x = bg2.transform.localPosition.x - BG_LENGTH;
					bg1.transform.localPosition = position;
				}
			}
		}
		if (!bg2.renderer.isVisible) {	// check background 2 visibility
			Vector3 position = bg2.transform.localPosition;
			if (Player.Instance._direction == PlayerDirection.Right) {
				if (bg2.localPosition.x != bg1.transform.localPosition.x + BG_LENGTH) {	// makes sure not to become too wide
					position.x = bg1.transform.localPosition.x + BG_LENGTH;
					bg2.localPosition = position;
				}
			} else if (Player.Instance._direction == PlayerDirection.Left) {
				if (bg2.transform.localPosition.x != bg1.transform.localPosition.x - BG_LENGTH) {
					position.x = bg1.transform.localPosition.x - BG_LENGTH;
					bg2.transform.localPosition = position;
				}
			}
		}
	}
}
