/*
 * Serializable pairing of an animation curve with a duration value.
 */
using UnityEngine;

[System.Serializable]
public class CurveObject {

	public AnimationCurve curve;

	public float duration;
}
