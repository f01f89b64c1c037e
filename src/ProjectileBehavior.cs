using UnityEngine;

/// <summary>
/// A shot that falls toward Earth and scores deathmatch hits for the player who fired it.
/// </summary>
public class ProjectileBehavior : MonoBehaviour {

	//Gravity
	public float EarthsGravity;
	public GameObject Earth;

	//Movement
	private Rigidbody2D rb;
    public PlayerMovement player;
    public float TimeToLive = 1.0f;

    void Start() {

		if (rb == null) {
			rb = GetComponent<Rigidbody2D>();
		}

        // The shot removes itself after TimeToLive seconds, 1 by default, even if it hits nothing.
        Destroy(this.gameObject, TimeToLive);
	}

	void Awake() {
		if (rb == null) {
			rb = GetComponent<Rigidbody2D> ();
		}
	}

	//In order for our projectile to react to gravity we have to apply the gravitational force to it at every Fixed step
	void FixedUpdate() {

		// direction from the shot to the planet
		Vector3 gravityDirection = Earth.transform.position - transform.position;
		gravityDirection.Normalize();

		transform.up = -gravityDirection;

		// Earth is only known after Fire, so Fire must come right after Instantiate.
		rb.AddForce (gravityDirection * EarthsGravity);
	}

	// Update is called once per frame
	void Update () {

	}

	public void Fire(Vector2 direction, float speed, GameObject earth) {
		if (rb == null) {
			rb = GetComponent<Rigidbody2D> ();
		}
		Earth = earth;

		// A single push in Force mode; after this only the planet's pull changes its path.
		rb.AddForce(direction * speed);
	}

    //in death match, if the projectile hits the player who shot it
    //decrease his score
    //else
    //increase it
    public void OnCollisionEnter2D(Collision2D col) {
        // Hitting Earth leaves the shot alive; any other collision removes it.
        if (!col.gameObject.CompareTag("Earth")) {
                if (col.gameObject.CompareTag("Player") && GameController.instance.currentGameType == GameType.deathMatch) {

                    // In deathmatch a shot hitting its own shooter costs that player a point, and
                    // any other player hit gains one.
                    if (col.gameObject.GetComponent<PlayerMovement>().Equals(player)) {
                        if(player != null)
                            player.DecreaseScore();
                    } else {
                        if (player != null)
                            player.IncreaseScore();
                    }
                }
            

            Destroy(this.gameObject);
        }
    }
}
