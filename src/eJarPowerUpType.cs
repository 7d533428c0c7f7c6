/*
 * The power-up types a jar can carry; Vitality is the only one.
 */
using UnityEngine;

public enum eJarPowerUpType {
	Vitality 
}
