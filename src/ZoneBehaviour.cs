using UnityEngine;

public enum GameType {
    deathMatch,
    control,
    armegedan
}

public enum PlayerNum {
    player1,
    player2,
    player3,
    player4
}

public class ZoneBehaviour : MonoBehaviour {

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
