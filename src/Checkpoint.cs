/*
 * Keeps one checkpoint marker at whichever configured checkpoint lies nearest the player's x. The
 * nearest checkpoint is re-checked every frame, once a second, on a direction change, and on
 * terrain events while the marker is unplaced. Placement casts a ray down from height 100 onto the
 * Ground layer and aligns the marker to the hit normal; with no hit it stays unplaced, so a later
 * terrain event retries. Entering its trigger plays a five-second title, underline and story
 * animation for the nearest checkpoint, then raises evCheckpointReached with that checkpoint's
 * name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class CheckpointData {
	public string name;
	public float x;
	public string text;
	
	public bool passed;
}

public class Checkpoint : MonoBehaviour {

	public delegate void CheckpointEvent (string name);

	public static event CheckpointEvent evCheckpointReached;

	[SerializeField]
	List<CheckpointData> checkpointList = new List<CheckpointData>();

	[SerializeField]
	TextMesh distanceText;

	public bool isInitialized;

	[SerializeField]
	float PlayerDistance = 25;

	/// <summary>
	/// This is the entry the marker was last placed for; it is compared by reference with the
	/// nearest entry so that placement is skipped when nothing changed.
	/// </summary>
	CheckpointData activeCheckpoint;
	public CheckpointData cd_near;

	// Use this for initialization
	void Start () {
		CheckpointData nearestCP = GetNearest(Player.Instance.transform.position.x);
		Initialize(nearestCP);

		text.gameObject.SetActive(false);
		storyText.gameObject.SetActive(false);
		underline.gameObject.SetActive(false);

		startColor = text.color;

		StartCoroutine(ReInitialize());

		distanceTextPos = new Vector3(0, 2.5f, -0.5f);
	}

	/// <summary>
	/// Repeats the nearest-checkpoint check every second for as long as the coroutine runs, on top
	/// of the per-frame check in Update.
	/// </summary>
	IEnumerator ReInitialize() {
		yield return new WaitForSeconds(1);
		do {
			CheckpointData nearestCP = GetNearest(Player.Instance.transform.position.x);
			if (activeCheckpoint != nearestCP) {
				Initialize(nearestCP);
			}
			yield return new WaitForSeconds(1);
		} while (true);
	}
	
	// Update is called once per frame
	void Update () {

		CheckpointData nearestCP = GetNearest(Player.Instance.transform.position.x);
		if (activeCheckpoint != nearestCP) {
			Initialize(nearestCP);
		}


		if (isInitialized) {
			// The distance label bobs between local y 2.0 and 3.0.
			distanceTextPos.y = 2.5f + 0.5f * Mathf.Cos(0.75f * Mathf.PI * Time.time);
			distanceText.transform.localPosition = distanceTextPos;
		}
	}

	void Initialize(CheckpointData nearestCP) {
		activeCheckpoint = nearestCP;
		PlaceCheckpoint (nearestCP.x);

		// Shows whole metres from the origin whichever side the checkpoint is on; for example, x =
		// -37.8 displays "37 m" because the int cast truncates toward zero.
		distanceText.text = (int)Mathf.Abs(nearestCP.x) + " m";
	}


	/// <summary>
	/// This is a linear scan that switches only on a strictly smaller distance, so ties go to the
	/// earlier list entry. Index 0 is read unconditionally, so the list needs at least one entry.
	/// </summary>
	CheckpointData GetNearest(float x) {

		CheckpointData nearestCP = checkpointList[0];

		foreach (CheckpointData cd in checkpointList) {
			if (Mathf.Abs(x - cd.x) < Mathf.Abs(x - nearestCP.x) ) {
				nearestCP = cd;
			}
		}

		return nearestCP;
	}

	void PlaceCheckpoint(float x) {
		int groundLayer = LayerMask.NameToLayer("Ground");
		
		transform.position = new Vector3(x, 100, 0);

		// Casts from y = 100 down 1000 units against the Ground layer only, so any terrain between
		// y = 100 and y = -900 is found.
		RaycastHit2D hit = Physics2D.Raycast(transform.position, Vector3.down, 1000, 1 << groundLayer);

		if (hit.collider != null) {
			float terrainVertexHeight = hit.point.y;
			
			transform.position = new Vector3(x, terrainVertexHeight - 0.1f, 0.5f);
			
			// Rotates from the current up vector to the surface normal, applied on top of the
			// existing rotation, so the marker stands perpendicular to the slope.
			Quaternion rotation = Quaternion.FromToRotation(transform.up, hit.normal) * transform.rotation;
			transform.rotation = rotation;
			
			isInitialized = true;

		} else {


			// On a miss the marker is left at height 100 and upright; a false isInitialized lets
			// the next terrain event try again.
			transform.rotation = Quaternion.identity;
			isInitialized = false;
		}


	}

	void OnEnable() {
		HillsGenerator.evCreateTerrain += HandleevCreateTerrain;
		HillsGenerator.evCreateTerrainQuad += HandleevCreateTerrain;
		Player.evChangeDirection += HandleevChangeDirection;
	}

	void OnDisable() {
		HillsGenerator.evCreateTerrain -= HandleevCreateTerrain;
		HillsGenerator.evCreateTerrainQuad -= HandleevCreateTerrain;
		Player.evChangeDirection -= HandleevChangeDirection;
	}

	void HandleevChangeDirection ()
	{
		CheckpointData nearestCP = GetNearest(Player.Instance.transform.position.x);
		Initialize(nearestCP);
	}
	
	void HandleevCreateTerrain ()
	{
		if (!isInitialized) {
			CheckpointData nearestCP = GetNearest(Player.Instance.transform.position.x);
			Initialize(nearestCP);
		}
	}

	// Checkpoint Text
	// ===============

	[SerializeField]
	private TextMesh text;

	[SerializeField]
	private TextMesh underline;

	[SerializeField]
	private TextMesh storyText;
	
	Color startColor;

	bool trigger;

	Vector3 distanceTextPos;


	void OnTriggerEnter2D() {
		cd_near = GetNearest(Player.Instance.transform.position.x);
		// The trigger flag blocks repeat firing until the player leaves the collider. The title
		// comparison skips a checkpoint whose name is still in the title mesh, because the text is
		// never cleared after the animation.
		if (!trigger && text.text != cd_near.name) {
			trigger = true;
			StartCoroutine(CheckpointTextRoutine(cd_near.name, cd_near.text, 0));
			// The story is cleared after being handed to the coroutine, so a later visit to this
			// checkpoint shows only the title.
			cd_near.text = string.Empty;
			evCheckpointReached(cd_near.name);
		}
	}

	void OnTriggerExit2D() {
		trigger = false;
	}

	/// <summary>
	/// Fades the story text out over 5 seconds while easing it up by 1 unit, then hides it and
	/// restores its starting position and colour.
	/// </summary>
	private IEnumerator StoryTextRoutine(string textString) {
		float startTime = Time.time;
		float duration = 5;
		
		Vector3 pos = storyText.transform.localPosition;
		Color col = storyText.color;
		
		storyText.text = textString;
		
		Vector3 startPos = pos;
		Color startCol = col;
		
		storyText.gameObject.SetActive(true);
		
		while (Time.time - startTime < duration) {
			
			float ease = Easing.QuadEaseIn((Time.time - startTime), 0, 1, duration);
			float ease2 = Easing.ExpoEaseOut((Time.time - startTime), 0, 1, duration);
			
			col.a = 1.0f - ease;
			storyText.color = col;
			pos.y = startPos.y + 1* ease2;
			storyText.transform.localPosition = pos;
			
			yield return new WaitForEndOfFrame();
		}
		
		storyText.gameObject.SetActive(false);
		storyText.transform.localPosition = startPos;
		storyText.color = startCol;
		yield return new WaitForEndOfFrame();
	}

	private IEnumerator CheckpointTextRoutine(string cname, string cstory, float delay) {
		yield return new WaitForSeconds(delay);
		float startTime = Time.time;
		float duration = 5;

		text.text = cname;
		storyText.text = cstory;

	

		text.gameObject.SetActive(true);
		underline.gameObject.SetActive(true);
		storyText.gameObject.SetActive(true);
		
		Color c = startColor;
		// Story and underline start fully transparent. Each frame they move part of the way toward
		// a target alpha that fades with the title, so they fade in quickly and then out.
		Color u = storyText.color;

		u.a = 0;
		storyText.color = u;
		underline.color = u;

		Vector3 pos = text.transform.localPosition;
		Vector3 origPos = pos;

		Vector3 origPlayerPos = Player.Instance.transform.position;


		Vector3 underlinePos = underline.transform.localPosition;
		Vector3 origUnderlinePos = underlinePos;

		Vector3 storyPos = storyText.transform.localPosition;
		Vector3 origStoryPos = storyPos;

		
		while (Time.time - startTime < duration) {
			
			float ease = Easing.ExpoEaseIn((Time.time - startTime), 0, 1, duration);
			float ease2 = Easing.QuadEaseOut((Time.time - startTime), 0, 1, duration);
			
			c.a = 1.0f - ease;
			u.a = 1.0f - ease;
			
			text.color = c;
			// Lerping by deltaTime * 5 closes about 8% of the gap per frame at 60 fps. This gives
			// a short fade-in before ExpoEaseIn's late drop takes over.
			underline.color = Color.Lerp(storyText.color, u, Time.deltaTime * 5);
			storyText.color = underline.color;

			// The title slides in from local x = 10 to 0 as QuadEaseOut runs from 0 to 1.
			pos.x = (1-ease2) * 10 ;
			// Offsets the texts by the player's vertical movement since the animation began; for
			// example, if the player rises 2 units, each text's local y drops by 2.
			pos.y = origPos.y + origPlayerPos.y - Player.Instance.transform.position.y;
			pos.z = origPos.z;

			text.transform.localPosition = pos;


			underlinePos.y = origUnderlinePos.y + origPlayerPos.y - Player.Instance.transform.position.y;
			underline.transform.localPosition = underlinePos;

			storyPos.y = origStoryPos.y + origPlayerPos.y - Player.Instance.transform.position.y;
			storyText.transform.localPosition = storyPos;
			
			yield return new WaitForEndOfFrame();
		}
		
		text.gameObject.SetActive(false);
		underline.gameObject.SetActive(false);
		storyText.gameObject.SetActive(false);

		// Resets to fixed layout positions, not the originals captured at the start.
		text.transform.localPosition = new Vector3(0, 0.22f, 0);
		underline.transform.localPosition = new Vector3(0, -0.418f, 0);
		storyText.transform.localPosition = new Vector3(0, -1.15f, 0);
		
	}



}
