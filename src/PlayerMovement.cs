/*
 * Drives one player standing on a round planet, from input axes and buttons named with playerID
 * when isHuman is true, or from random, timer-driven choices otherwise. Update turns input or AI
 * timers into xMovement and a jump request, and FixedUpdate turns those into a velocity along the
 * surface, a jump force away from Earth and a pull toward it, while keeping the player upright.
 * Projectile hits remove health icons, and losing the last one calls Die, which parks the body and
 * asks GameController to respawn it. Reset then restores position, health and a short damage
 * immunity. Standing in a Zone adds score over time.
 */
using UnityEngine;
using System.Linq;

public class PlayerMovement : MonoBehaviour {

    public bool isHuman = true;

    #region movement Variables
    //Planet
    public GameObject Earth;
    public float EarthsGravity;

    //Movement
    public float Speed;
    public Camera mainCamera;
    public float FixedForwardSpeed;
    private float xMin, xMax, yMin, yMax; //move only in camera space
    public bool isMovingForward = true;
    private int yDirection;
    /// <summary>
    /// Facing is 1 for right and -1 for left; it decides when Flip runs and which way shots go.
    /// </summary>
    private int xDirection;
    /// <summary>
    /// Written in Update from the axis or the AI and read in FixedUpdate, where only its sign
    /// matters.
    /// </summary>
    private float xMovement, yMovement;

    //Weapon/projectile
    public GameObject Projectile;
    public float RateOfFire;
    public float ProjectileSpeed;
    private float projectileTimer;
    public Transform ProjectileSpawnPoint;
    public float WeaponCooldown;
    #endregion

    #region Jump and Gravity
    Rigidbody2D rb;
    bool onGround = true;
    public float JumpForce;
    public Transform GroundCheck;
    #endregion

    #region PlayerSpecific/Score Vars
    public string playerID;
    public GameObject Pluses;
    public int Score;
    public ParticleSystem HitParticles;
    public ParticleSystem DeathParticles;
    #endregion

    #region Anim
    [HideInInspector]
    public Animator anim;
    private bool callDie;
    #endregion

    #region AudioClips
    public AudioClip jumpSound;
    public AudioClip hitSound;
    public AudioClip shootSound;
    public AudioClip DeathSound;
    private AudioSource audioSource;
    #endregion

    #region Respawning
    public float respawnProt = 0.35f; //player cannot take damage for this long after respawning
    /// <summary>
    /// Set to respawnProt by Reset and counted down in Update; hits cost health only while it is
    /// zero or below.
    /// </summary>
    public float respawnProtTime;
    #endregion

    #region AI
    /// <summary>
    /// Raised in Update and cleared in FixedUpdate, so one request gives exactly one jump force
    /// however many frames pass before the next physics step.
    /// </summary>
    bool jump;
    //how long before the ai changes direction
    private float AiWalkTimer;
    private float AiWalkTimerReset = 0.7f;
    /// <summary>
    /// After each roll this is -1, 0 or 1, and 0 makes the AI stand still for that stretch.
    /// </summary>
    private float AiDirection = 1.0f;

    //how long before the ai shoots
    private float AiFireTimer;
    private float AiFireTimerReset = 2.4f;

    //how long before the ai jumps
    private float AiJumpTimer;
    /// <summary>
    /// Start adds 0.2 to 0.8 seconds, so each AI gets its own jump interval between 3.5 and 4.1
    /// seconds.
    /// </summary>
    private float AiJumpTimerReset = 3.3f;

    //how long before the ai pauses
    private float AiWaitTime;
    private float AiWaitMax = 1.5f;
    #endregion

    #region Health
    public bool CanRespawn = true;
    public float zoneTimer;
    public float zoneReset;
    public int Lives;
    public int TotalHealth;
    public int CurrentHealth;
    public bool died;
    public GameObject Health3;
    public GameObject Health2;
    public GameObject Health1;
    #endregion

    void Start() {
        if (rb == null) {
            rb = GetComponent<Rigidbody2D>();
        }

        xDirection = 1;

        Pluses.SetActive(false);
        zoneReset = 1.0f;

        ResetHealth();

        //for ai;
        AiJumpTimerReset += Random.Range(0.2f, 0.8f);
    }

    /// <summary>
    /// Awake runs before Start, so anim and audioSource are ready for any early call; rb is fetched
    /// in both methods, by whichever one finds it null.
    /// </summary>
    void Awake() {
        if (rb == null) {
            rb = GetComponent<Rigidbody2D>();
        }
        anim = GetComponent<Animator>();
        audioSource = GetComponent<AudioSource>();
    }



    //This function is called every fixed framerate frame, if the MonoBehaviour is enabled.
    void FixedUpdate() {
        Vector3 movement = Vector3.zero;

        //move right
        if (xMovement > 0) {
            if (xDirection == -1) {
                Flip();
            }
            xDirection = 1;
            // Velocity is Speed times the step length along local right, which follows the
            // surface: Speed 100 with a 0.02 s step gives 2 units per second.
            movement = transform.right * Speed * Time.deltaTime;
            anim.SetBool("Running", true);
        }

        //move left
        if (xMovement < 0) {
            if (xDirection == 1) {
                Flip();
            }
            xDirection = -1;
            movement = transform.right * -1.0f * Speed * Time.deltaTime;
            anim.SetBool("Running", true);
        }

        if (movement.x == 0) {
            anim.SetBool("Running", false);
        }

        // Replacing the velocity each step discards speed from earlier forces, so the jump and
        // gravity forces below move the body mainly in the step they are added.
        rb.inertia = 0;
        rb.velocity = movement;

        //gravity towards the planet
        Vector3 gravityDirection = Earth.transform.position - transform.position;

        if (jump) {
            jump = false;
            // The vector is not normalized yet, so the jump push grows with the distance between
            // the player and the planet's centre.
            rb.AddForce(gravityDirection * -1.0f * JumpForce);
        }

        gravityDirection.Normalize();
        transform.up = -gravityDirection;

        rb.AddForce(gravityDirection * EarthsGravity);
    }

    // Update is called once per frame
    void Update() {
        // After the end sequence starts, input, AI and timers stop updating, while FixedUpdate
        // keeps using the last xMovement.
        if (!GameController.instance.startedEnd) {
            if (respawnProtTime >= -5.0f) {
                respawnProtTime -= Time.deltaTime;
            }
            // The shift builds a mask with only the Ground layer, and the line from the player's
            // position to GroundCheck must touch that layer.
            onGround = Physics2D.Linecast(transform.position, GroundCheck.position, 1 << LayerMask.NameToLayer("Ground"));

            projectileTimer += Time.deltaTime;

            //PLAYER
            if (isHuman) {
                // Each player reads its own axis, e.g. playerID "2" reads "Horizontal2".
                xMovement = Input.GetAxis("Horizontal" + playerID);
            }
            else if (!died) {
                //timing for ai actions
                AiFireTimer += Time.deltaTime;
                // The fire and jump timers keep running during a pause; only the walk timer waits.
                AiJumpTimer += Time.deltaTime;

                //wait
                if (AiWaitTime > 0) {
                    AiWaitTime -= Time.deltaTime;
                    xMovement = 0;
                }
                else {
                    //timing for ai actions
                    AiWalkTimer += Time.deltaTime;

                    // move
                    xMovement = AiDirection;
                }
            }

            if (!died) {
                //PLAYER
                if (isHuman) {
                    //Jump
                    if (Input.GetButtonDown("Jump" + playerID) && onGround && !jump) {
                        if (!GameController.instance.IsMuted) {
                            audioSource.PlayOneShot(jumpSound);
                        }
                        jump = true;
                        anim.SetTrigger("Jumping");
                    }

                    //Fire1
                    if (Input.GetButtonDown("Fire1" + playerID)) {
                        FireProjectile();
                    }
                }
                else {
                    #region AI
                    //ai changes direction randomly
                    if (AiWalkTimer >= AiWalkTimerReset) {
                        AiWalkTimer = 0;

                        // 0.1...1.5
                        AiWaitTime = Random.Range(0.1f, AiWaitMax);

                        // -1, 0 or 1
                        AiDirection = Random.Range(-1, 2);
                    }

                    //ai jumps randomly
                    if (AiJumpTimer >= AiJumpTimerReset) {
                        AiJumpTimer = 0;

                        // The timer resets even when the jump is skipped, so an AI that is
                        // airborne waits a full interval before it tries again.
                        if (!jump && onGround) {
                            if (!GameController.instance.IsMuted) {
                                audioSource.PlayOneShot(jumpSound);
                            }
                            jump = true;
                            anim.SetTrigger("Jumping");
                        }
                    }

                    //ai fires randomly
                    if (AiFireTimer >= AiFireTimerReset) {
                        AiFireTimer = 0;
                        FireProjectile();
                    }
                    #endregion
                }
            }
        }
    }

    void Respawn() {
        GameController.instance.RespawnPlayer(this.gameObject);
    }

    //called from game controller
    public void Reset(Transform trans) {
        transform.position = trans.position;
        ResetHealth();
        died = false;
        callDie = false;
        anim.SetBool("Dead", died);
        respawnProtTime = respawnProt;
    }

    void FireProjectile() {
        if (projectileTimer >= WeaponCooldown) {
            GameObject go = Instantiate(Projectile, ProjectileSpawnPoint.position, Quaternion.identity);
            // ProjectileBehavior uses this owner to raise or lower this player's score in death
            // match.
            go.GetComponent<ProjectileBehavior>().player = this;
            // Shots follow facing: local right times xDirection, so a left-facing player fires
            // along -right.
            go.GetComponent<ProjectileBehavior>().Fire(transform.right * xDirection, ProjectileSpeed, Earth);

            projectileTimer = 0;

            if (!GameController.instance.IsMuted) {
                audioSource.PlayOneShot(shootSound);
            }
        }
    }

    //flip sprite and change location of projectile spawnpoint for directionality
    void Flip() {
        if (GetComponent<SpriteRenderer>().flipX) {
            GetComponent<SpriteRenderer>().flipX = false;
        } else {
            GetComponent<SpriteRenderer>().flipX = true;
        }
        // Negating the local offset moves the spawn point to the side the player now faces.
        ProjectileSpawnPoint.localPosition *= -1.0f;
    }

    //increase current score
    public void IncreaseScore() {
        Score++;
    }

    public void DecreaseScore() {
        Score--;
    }

    void OnCollisionEnter2D(Collision2D col) {
        if (!died) {
            if (col.gameObject.CompareTag("Projectile")) {
                if (!GameController.instance.IsMuted) {
                    audioSource.PlayOneShot(hitSound);
                }
                if (respawnProtTime <= 0) {
                    LooseHealth();
                    Instantiate(HitParticles, col.transform.position, Quaternion.identity);
                }

            }
        }

    }

    void LooseHealth() {
        if (!died  && CurrentHealth > 0) {
            GameController.instance.ShakeCamera(0.05f, 0.1f);
            // Example: at 3 health a hit hides Health3 and leaves 2; at 1 it hides Health1, calls
            // Die and leaves 0, after which died blocks further hits.
            if (CurrentHealth == 3) {
                Health3.SetActive(false);
            }
            if (CurrentHealth == 2) {
                Health2.SetActive(false);
            }
            if (CurrentHealth == 1) {
                Health1.SetActive(false);
                if (!callDie) {
                    Die();
                }
            }
            CurrentHealth--;
        }
    }

    public void OnTriggerStay2D(Collider2D col) {
            if(!died && !GameController.instance.startedEnd && col.gameObject.CompareTag("Zone")) {

            zoneTimer += Time.deltaTime;
            Pluses.SetActive(true);

            // With zoneReset at 1.0, each second spent in a Zone adds one point.
            if (zoneTimer >= zoneReset) {
                IncreaseScore();
                zoneTimer = 0;
            } 
        }
        
    }

    public void OnTriggerExit2D(Collider2D col) {
        if (col.gameObject.CompareTag("Zone")) {
            Pluses.SetActive(false);
        }
    }

    //just died
    void Die() {
        GameController.instance.ShakeCamera(0.15f, 0.6f);
        anim.SetBool("Dead", true);
        if (!GameController.instance.IsMuted) {
            audioSource.PlayOneShot(DeathSound);
        }
        callDie = true;
        died = true;
        Pluses.SetActive(false);
        Instantiate(DeathParticles, gameObject.transform.position, Quaternion.identity);
        // The dead body is parked at (-100, 0, 0) until Reset moves it to a spawn transform.
        transform.position = new Vector3(-100.0f, 0, 0);

        if (CanRespawn) {
            Respawn();
        }
    }

    //Full Heal
    public void ResetHealth() {
        CurrentHealth = TotalHealth;
        died = false;
        // Only three icons exist, so a TotalHealth of 3 shows all of them, and values above 3 add
        // health without icons.
        if (CurrentHealth >= 1) {
            Health1.SetActive(true);
        }
        if (CurrentHealth >= 2) {
            Health2.SetActive(true);
        }
        if (CurrentHealth >= 3) {
            Health3.SetActive(true);
        }
    }
}
