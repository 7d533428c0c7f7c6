/*
 * Marks the stored best distance for one walking direction on the ground. At start, and on each
 * terrain-creation event until it has been placed, it reads that direction's high score. It then
 * drops a raycast from height 100 onto the Ground layer and, on a hit, sits just below the
 * surface, tilted to the slope, with its label shown. Until a hit occurs, the renderer and label
 * stay hidden.
 */
using UnityEngine;

public class BestDistanceIndicator : MonoBehaviour {

	bool isInitialized;

	float startY;

	[SerializeField]
	TextMesh text;


	[SerializeField]
	PlayerDirection dir = PlayerDirection.Right;

	Vector3 pos = Vector3.zero;

	// Use this for initialization
	void Start () {
		renderer.enabled = false;
		text.gameObject.SetActive(false);
		Initialize();

		pos = text.transform.localPosition;
		startY = pos.y;
	}

	void Update() {
		// The label bobs 0.5 above and below its start height, with a period of 2 / 0.75 ≈ 2.67
		// seconds.
		pos.y = startY + 0.5f * Mathf.Sin(0.75f * Mathf.PI * Time.time);
		text.transform.localPosition = pos;
	}
	
	void OnEnable() {
		HillsGenerator.evCreateTerrain += HandleevCreateTerrain;
	}

	void OnDisable() {
		HillsGenerator.evCreateTerrain -= HandleevCreateTerrain;
	}

	void HandleevCreateTerrain ()
	{
		if (!isInitialized) {
			Initialize();
		}
	}

	void Initialize() {
		
		float x = 0;

		if (dir == PlayerDirection.Right) {
			x = ScoreManager.HighScoreRight;
		} else if (dir == PlayerDirection.Left) {
			x = ScoreManager.HighScoreLeft;
		}

		// A score of zero or less means no best yet, so nothing is placed and the indicator stays
		// hidden.
		if (x > 0) {
			PlaceIndicator(x);	
			text.text = x.ToString("0.00") + " m";
		}
	}

	void PlaceIndicator(float x) {
		int groundLayer = LayerMask.NameToLayer("Ground");

		if (dir == PlayerDirection.Left) {
			// A Left score is placed on the negative side of the origin; for example, 12.5 is
			// placed at x = -12.5.
			x *= -1;
		}

		transform.position = new Vector3(x, 100, 0);

		RaycastHit2D hit = Physics2D.Raycast(transform.position, Vector3.down, 1000, 1 << groundLayer);

		if (hit.collider != null) {
			float terrainVertexHeight = hit.point.y;
			
			transform.position = new Vector3(x, terrainVertexHeight - 0.1f, 0.5f);
			
			Quaternion rotation = Quaternion.FromToRotation(transform.up, hit.normal) * transform.rotation;
			transform.rotation = rotation;
			
			isInitialized = true;

			renderer.enabled = true;
			text.gameObject.SetActive(true);
		} else {


			transform.rotation = Quaternion.identity;
			isInitialized = false;
		}
	}
}
