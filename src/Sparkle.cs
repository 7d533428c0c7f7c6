/*
 * Rotates its object by the rotation Euler angles every frame, so the spin speed follows the frame
 * rate.
 */
using UnityEngine;

public class Sparkle : MonoBehaviour 
{
	[SerializeField]
	private Vector3 rotation;

	void Start () 
	{
	}
	
	void Update () 
	{
		transform.Rotate(rotation);		
	}
}
