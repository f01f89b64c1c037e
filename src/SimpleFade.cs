using UnityEngine;

public class SimpleFade : MonoBehaviour {

	private SpriteRenderer render;
	public float speed;

    private bool fadeIn;

    private float max = 1.0f;

	// Use this for initialization
	void Start () {
		render = GetComponent<SpriteRenderer>();
	}
	
	// Update is called once per frame
	void Update () {
		// Based on time since the game started, so all instances fade in step; with speed 1 a full
		// fade out and in takes 2 s.
		float a = speed * Time.time;
		render.color = new Color(render.color.r, render.color.g, render.color.b, Mathf.PingPong(a, max));
	}
}
