/*
 * The player's facing directions, numbered explicitly: Left is 0 and Right is 1.
 */
using UnityEngine;

public enum PlayerDirection {
	Left = 0,
	Right = 1
}
