/*
 * Moves the object in a circle of the set radius around its parent once per second, and turns the
 * parent half a degree each frame.
 */
using UnityEngine;

public class waterring : MonoBehaviour {

	[SerializeField] float radius = 1.0f;

	Vector3 pos = new Vector3 ();

	Vector3 rot = Vector3.forward;

	void Update () {
		pos.x = Mathf.Cos (2 * Mathf.PI * Time.time);
		pos.y = Mathf.Sin (2 * Mathf.PI * Time.time);
		transform.localPosition = pos * radius;
		transform.parent.Rotate (rot * 0.5f);
	}
}
