/*
 * The kinds of collectible, numbered explicitly: jar, power-up and item.
 */
using UnityEngine;

public enum eCollectibleType {
	Jar = 0,
	PowerUp = 1,
	Item = 2
}
