/*
 * Inspector-editable data for one collectible: its position, look, offset and what it unlocks.
 */
using UnityEngine;

[System.Serializable]
public class CollectibleObject {

	public string name;
	public Sprite sprite;
	public float x;
	public eCollectibleType type;
	public float offsetY;
	public string description = "NO description.";
}
