/*
 * Jar sizes, including Vitality and Invalid, numbered from zero in order.
 */
using UnityEngine;

public enum eJarSize {
	Small,
	Medium,
	Large,
	Vitality,
	Invalid
}
