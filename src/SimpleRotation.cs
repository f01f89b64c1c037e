using UnityEngine;

public class SimpleRotation : MonoBehaviour {

	public float RotationSpeed;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// Turns RotationSpeed degrees each frame, so the spin rate follows the frame rate.
		transform.Rotate (new Vector3 (0, 0, 1 * RotationSpeed));
	}
}
