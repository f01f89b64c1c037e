/*
 * Mirrors the global mute flag on this object's audio and fades its volume from 0.7 once the end
 * sequence starts.
 */
using UnityEngine;

public class GameOverVolume : MonoBehaviour {

    private AudioSource asource;
    private float decreaseRate = 0.01f;
    // Use this for initialization
    void Start () {
        asource = gameObject.GetComponent<AudioSource>();
        asource.volume = 0.7f;
	}
	
	// Update is called once per frame
	void Update () {

        if(GameController.instance.IsMuted) {
            asource.mute = true;
        } else {
            asource.mute = false;
        }

        if (GameController.instance.startedEnd) {
            // The fade steps per frame, not per second: about sixty frames take 0.7 down to the
            // 0.1 floor.
            if (asource.volume > 0.1)
                asource.volume -= decreaseRate;
        }
	}
}
