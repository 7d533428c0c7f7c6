using UnityEngine;

public class CameraController : MonoBehaviour {

	// Update is called once per frame
	void Update () {
		// Keeps the player in view from z = -10, raised 1.3 units, with no smoothing.
		Vector3 pos = Player.Instance.transform.position + new Vector3(0, 1.3f, -10);
		transform.position = pos;

	}
}
