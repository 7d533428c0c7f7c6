/*
 * Shows one collectible at a time: the remaining entry nearest the player's x, dropped onto the
 * Ground layer and floating one unit above it. At start it removes Jar and PowerUp entries that
 * are already unlocked. After that it re-picks the nearest every second, on a direction change,
 * and on terrain events while unplaced. Touching it unlocks the item by type, reports it to
 * RewardsManager, removes it from the list and turns the player around before the next entry is
 * placed. Static helpers keep each Item's unlock state in PlayerPrefs as "Unlocked" or "Locked".
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Collectible : MonoBehaviour {

	public delegate void CollectibleEvents();
	public static event CollectibleEvents evTelescopiumUnlocked;

	static Collectible _instance;

	/// <summary>
	/// The first access looks the component up by the GameObject name "Collectible" and caches it.
	/// </summary>
	public static Collectible Instance {
		get {
			if (_instance == null) {
				_instance = GameObject.Find("Collectible").GetComponent<Collectible>();
			}
			return _instance;
		}
	}

	public CollectibleObject activeObject;

	[SerializeField]
	List<CollectibleObject> collectList;

	public bool isInitialized;

	// Use this for initialization
	void Start () {
		RemoveUnlockedCollectibles();
		Initialize(GetNearest(Player.Instance.transform.position.x));


		// Initialize deactivates this object when the list is empty, and in that case the polling
		// coroutine is not started.
		if (gameObject.activeSelf) {
			StartCoroutine("ReInitializeRoutine");
		}
	}

	IEnumerator ReInitializeRoutine() {
		
		yield return new WaitForSeconds(1);
		do {
			CollectibleObject obj = GetNearest(Player.Instance.transform.position.x);
			if (activeObject != obj) {
				Initialize(obj);
			}
			yield return new WaitForSeconds(1);
		} while (true);
	}

	void Initialize(CollectibleObject nearestCO) {

		// With nothing left, the object is deactivated; GetNearest then returns null and the
		// method stops before touching activeObject.
		if (collectList.Count <= 0) {
			gameObject.SetActive(false);
		}


		if (nearestCO == null) return;

		activeObject = nearestCO;

		// This local shadows the component's transform; only the first child moves, to the entry's
		// vertical offset.
		Transform transform = this.transform.GetChild(0);
		transform.localPosition = new Vector3(0, activeObject.offsetY, 0.5f);
		
		GetComponent<SpriteRenderer>().sprite = nearestCO.sprite;
		PlaceCollectibleObject(nearestCO.x);
		ShowRenderer(true);
	}

	void ShowRenderer(bool val) {
		renderer.enabled = val;
		transform.GetChild(0).gameObject.SetActive(val);
	}

	void PlaceCollectibleObject(float x) {
		int groundLayer = LayerMask.NameToLayer("Ground");
		
		transform.position = new Vector3(x, 100, 0);
		
		RaycastHit2D hit = Physics2D.Raycast(transform.position, Vector3.down, 1000, 1 << groundLayer);
		
		if (hit.collider != null) {
			float terrainVertexHeight = hit.point.y;
			
			// Unlike the checkpoint, the collectible floats one unit above the hit point at z = -1
			// and keeps its rotation.
			transform.position = new Vector3(x, terrainVertexHeight + 1, -1f);
			
			isInitialized = true;
			
		} else {
			
			
			transform.rotation = Quaternion.identity;
			isInitialized = false;
		}
	}

	CollectibleObject GetNearest(float x) {

		if (collectList.Count <= 0) return null;

		CollectibleObject nearestCO = collectList[0];
		
		foreach (CollectibleObject co in collectList) {
			if (Mathf.Abs(x - co.x) < Mathf.Abs(x - nearestCO.x) ) {
				nearestCO = co;
			}
		}
		
		return nearestCO;
	}

	void OnTriggerEnter2D(Collider2D other) {
		if (other.tag == "Player") {
			// Unlock Item
			SFXManager.Instance.PlayClip("sparkle");
			
			if (activeObject.type == eCollectibleType.Jar) {
				Jar.Unlock(activeObject.name);
			} else if (activeObject.type == eCollectibleType.PowerUp) {
				PowerUpManager.Instance.Unlock(activeObject.name);
			} else if (activeObject.type == eCollectibleType.Item) {
				UnlockItem(activeObject.name);
			}

			RewardsManager.Instance.AddReward(
				activeObject.sprite,
				activeObject.name,
				activeObject.description,
				activeObject.offsetY);

			// The entry is removed before the next pick so the same collectible cannot be chosen
			// again; activeObject stays null if the list is now empty.
			collectList.Remove(activeObject);
			activeObject = null;

			ShowRenderer (false);

			Player.Instance.ChangeDirection();
			Initialize(GetNearest(Player.Instance.transform.position.x));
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
	
	void HandleevCreateTerrain ()
	{
		if (!isInitialized) {
			Initialize(GetNearest(Player.Instance.transform.position.x));
		}
	}

	void HandleevChangeDirection ()
	{
		ReInitialize();
	}

	public void ReInitialize() {
		Initialize(GetNearest(Player.Instance.transform.position.x));
	}

	void RemoveUnlockedCollectibles() {
		List<CollectibleObject> removeList = new List<CollectibleObject>();
		foreach (CollectibleObject co in collectList) {
			if (co.type == eCollectibleType.Jar) {
				if (Jar.IsUnlocked(co.name)) {
					removeList.Add (co);
				}
			}

			// Item entries are not filtered here, so they stay in the list even if already
			// unlocked.
			if (co.type == eCollectibleType.PowerUp) {

				if (PowerUpManager.IsUnlocked(co.name)) {
					removeList.Add (co);
				}
			}
		}

		foreach (CollectibleObject co in removeList) {
			collectList.Remove(co);
		}
	}

	public float GetActiveObjectX() {
		// Callers check activeObject first: it is null once the last collectible is picked up.
		return activeObject.x;
	}

	public static void UnlockItem(string itemName) {
		PlayerPrefs.SetString(itemName, "Unlocked");

		if (itemName == "Telescopium") {
			evTelescopiumUnlocked();
		}
	}

	public static void LockItem(string itemName) {
		PlayerPrefs.SetString(itemName, "Locked");
	}

	public static bool isItemUnlocked(string itemName) {
		// A key that was never written reads as "Locked", so unknown names count as locked.
		return PlayerPrefs.GetString(itemName, "Locked") == "Unlocked";
	}

}
