/*
 * Sets up and runs one timed match from the choices the menu saved in PlayerPrefs (the keys
 * GameType and Player1 to Player4). Start spawns a PlayerMovement prefab for each filled slot,
 * wires that slot's HUD and life icons, then applies the mode's health and time limits. Update
 * counts GameTimer down and refreshes the score labels each frame. When the timer runs out, the
 * mode's end routine picks the top scorer or a draw and shows the splash and result screens. After
 * GameoverInputTimer seconds, any key reloads scene 1. Other scripts reach the single instance to
 * call RespawnPlayer and ShakeCamera.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameController : MonoBehaviour {
    
    public GameObject Playerbase;

    /// <summary>
    /// Holds only the spawned players, in slot order, so an index here differs from the slot number
    /// when slots are empty: with slots 1 and 3 filled, slot 3's player is Players[1].
    /// </summary>
    private List<GameObject> Players = new List<GameObject>();
    public List<GameObject> SpawnPoints = new List<GameObject>();
    public int NumberOfPlayers;
    public int NumberOfAi;
    public int NumberOfHumans;
    public GameObject Earth;
    /// <summary>
    /// Per-slot value loaded from PlayerPrefs: 0 means empty, 1 means human, and any other value
    /// means AI (the menu writes -1).
    /// </summary>
    private int[] joinedPlayers = new int[4];
    /// <summary>
    /// Set by Awake to the first GameController that wakes; later copies destroy themselves.
    /// </summary>
    public static GameController instance;

    private GameObject PlayerOne;
    private GameObject PlayerTwo;
    private GameObject PlayerThree;
    private GameObject PlayerFour;

    public GameType currentGameType;

    public GameObject ControlZone;
    public float GameTimer;
    public float MaxTime;

    public Text CountdownTimer;


    public GameObject P1Info;
    public GameObject P2Info;
    public GameObject P3Info;
    public GameObject P4Info;

    public Text P1ScoreText;
    public Text P2ScoreText;
    public Text P3ScoreText;
    public Text P4ScoreText;
    public Text P1PointsText;
    public Text P2PointsText;
    public Text P3PointsText;
    public Text P4PointsText;

    public GameObject P1Life1;
    public GameObject P1Life2;
    public GameObject P1Life3;

    public GameObject P2Life1;
    public GameObject P2Life2;
    public GameObject P2Life3;

    public GameObject P3Life1;
    public GameObject P3Life2;
    public GameObject P3Life3;

    public GameObject P4Life1;
    public GameObject P4Life2;
    public GameObject P4Life3;

    private PlayerMovement PlayerOneBeh;
    private PlayerMovement PlayerTwoBeh;
    private PlayerMovement PlayerThreeBeh;
    private PlayerMovement PlayerFourBeh;

    public float RespawnTimer;

    public GameObject GameOverSplash;
    public GameObject GameResultScreen;

    public Text ResultPlayer;
    public Text ResultScore;
    public float GameoverInputTimer;
    private float InputWait;
    public bool IsMuted;
    private string muteString = "isMuted";

    void Start() {
        NumberOfPlayers = 0;
        NumberOfHumans = 0;
        NumberOfAi = 0;
        // PlayerPrefs.GetInt returns 0 for a missing key, so only a saved 1 selects Control; the
        // menu's 2 for Battle, or no save at all, gives death match.
        int gametype = PlayerPrefs.GetInt("GameType");
        joinedPlayers[0] = PlayerPrefs.GetInt("Player1");
        joinedPlayers[1] = PlayerPrefs.GetInt("Player2");
        joinedPlayers[2] = PlayerPrefs.GetInt("Player3");
        joinedPlayers[3] = PlayerPrefs.GetInt("Player4");

        if (gametype == 1) {
            currentGameType = GameType.control;
        } else {
            currentGameType = GameType.deathMatch;
        }

        

        for (int i = 0; i < joinedPlayers.Length; i++) {
            if (joinedPlayers[i] != 0) {
                // SpawnPoints needs an entry at every joined slot index, since slot i spawns at
                // SpawnPoints[i].
                GameObject b = Instantiate(Playerbase, SpawnPoints[i].transform.position, Quaternion.identity);
                b.GetComponent<PlayerMovement>().Earth = Earth;
                b.GetComponent<PlayerMovement>().playerID = "P" + (i + 1);

                // Only the value 1 counts as human; every other nonzero value, such as the menu's
                // -1, becomes an AI with isHuman cleared.
                if (joinedPlayers[i] == 1) {
                    NumberOfHumans++;
                } else {
                    b.GetComponent<PlayerMovement>().isHuman = false;
                    NumberOfAi++;
                }

                // Each slot gets its own animator trigger, so the character look follows the slot
                // and not the join order.
                if (i == 0) {
                    b.GetComponent<PlayerMovement>().anim.SetTrigger("IsVik");
                }

                if (i == 1) {
                    b.GetComponent<PlayerMovement>().anim.SetTrigger("IsCat");
                }
                else if (i == 2) {
                    b.GetComponent<PlayerMovement>().anim.SetTrigger("IsChik");
                }else if (i == 3) {
                    b.GetComponent<PlayerMovement>().anim.SetTrigger("IsMonk");
                }

                Players.Add(b);
                NumberOfPlayers++;

                // The Beh field must be set before its Enable call, because that method hands the
                // slot's life icons to this PlayerMovement.
                if (i == 0) {
                    PlayerOneBeh = Players[Players.Count - 1].GetComponent<PlayerMovement>();
                    EnablePlayerOneUI();
                } if (i == 1) {
                    PlayerTwoBeh = Players[Players.Count - 1].GetComponent<PlayerMovement>();
                    EnablePlayerTwoUI();
                }
                if (i == 2) {
                    PlayerThreeBeh = Players[Players.Count - 1].GetComponent<PlayerMovement>();
                    EnablePlayerThreeUI();

                }if (i == 3) {
                    PlayerFourBeh = Players[Players.Count - 1].GetComponent<PlayerMovement>();
                    EnablePlayerFourUI();
                }

                
            }

            // IsMuted keeps its inspector value when no mute setting was ever saved.
            if (PlayerPrefs.HasKey(muteString)) {
                if (PlayerPrefs.GetInt(muteString) == 0) {
                    IsMuted = false;
                } else {
                    IsMuted = true;
                }
            }
        }


        // Mode setup runs after the loop because it walks Players to set health; armegedan gets no
        // setup.
        switch (currentGameType) {
            case GameType.deathMatch:
                SetupDeathMatch();
                break;
            case GameType.control:
                SetupControl();
                break;
            case GameType.armegedan:
                break;
            default:
                break;
        }
        // Comes after the setup call, since that call sets MaxTime: 60 seconds for Control and 45
        // for death match.
        GameTimer = MaxTime;
    }
    private void EnablePlayerOneUI() {
        P1Info.SetActive(true);
        P1PointsText.text = "0";
        P1ScoreText.text = "0";
        PlayerOneBeh.Health1 = P1Life1;
        PlayerOneBeh.Health2 = P1Life2;
        PlayerOneBeh.Health3 = P1Life3;
    }
    private void EnablePlayerTwoUI() {
        P2Info.SetActive(true);
        P2PointsText.text = "0";
        P2ScoreText.text = "0";
        PlayerTwoBeh.Health1 = P2Life1;
        PlayerTwoBeh.Health2 = P2Life2;
        PlayerTwoBeh.Health3 = P2Life3;
    }
    private void EnablePlayerThreeUI() {
        P3Info.SetActive(true);
        P3PointsText.text = "0";
        P3ScoreText.text = "0";
        PlayerThreeBeh.Health1 = P3Life1;
        PlayerThreeBeh.Health2 = P3Life2;
        PlayerThreeBeh.Health3 = P3Life3;
    }
    private void EnablePlayerFourUI() {
        P4Info.SetActive(true);
        P4PointsText.text = "0";
        P4ScoreText.text = "0";
        PlayerFourBeh.Health1 = P4Life1;
        PlayerFourBeh.Health2 = P4Life2;
        PlayerFourBeh.Health3 = P4Life3;
    }
    private void SetupControl() {
        // Control mode gives three health, and three life icons, to everyone.
        ControlZone.SetActive(true);
        MaxTime = 60;

        foreach (GameObject p in Players) {
            p.GetComponent<PlayerMovement>().TotalHealth = 3;
            p.GetComponent<PlayerMovement>().ResetHealth();
        }

    }
    private void SetupDeathMatch() {
        ControlZone.SetActive(false);
        MaxTime = 45;
        // Halves the inspector value once per match, so a RespawnTimer of 4 becomes 2 seconds.
        RespawnTimer = RespawnTimer/2;
        foreach (GameObject p in Players) {
            // TotalHealth is set before ResetHealth so that the reset fills to one hit.
            p.GetComponent<PlayerMovement>().TotalHealth = 1;
            p.GetComponent<PlayerMovement>().ResetHealth();
        }
    }
    /// <summary>
    /// Awake runs before any Start, so the singleton is settled before players spawn; a duplicate
    /// destroys its whole GameObject.
    /// </summary>
    void Awake() {
        if (instance == null) {
            instance = this;
        } else if (instance != this) {
            Destroy(gameObject);
        }
    }
    public void RespawnPlayer(GameObject player) {
        StartCoroutine(RespawnWait(player));
    }
    private IEnumerator RespawnWait(GameObject player) {
        yield return new WaitForSeconds(RespawnTimer);
        // Random.Range with int bounds leaves out the upper bound, so this picks spawn point 0 to
        // 3, and SpawnPoints must hold at least four entries.
        player.GetComponent<PlayerMovement>().Reset(SpawnPoints[Random.Range(0, 4)].transform);
    }

    public void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            Application.Quit();
        }

        // Once the end has started, the timer is pinned at 0 and InputWait counts up instead.
        if (!startedEnd) {
            GameTimer -= Time.deltaTime;
        }
        else {
            GameTimer = 0;
            InputWait += Time.deltaTime;
            // Presses in the first GameoverInputTimer seconds after the end are ignored, so input
            // from the match does not skip the result screen.
            if (InputWait >= GameoverInputTimer) {
                if (Input.anyKeyDown) {
                    SceneManager.LoadScene(1);
                }
                for (int i = 0; i < 20; i++) {

                    if (Input.GetKeyDown("joystick 1 button " + i)) {
                        SceneManager.LoadScene(1);
                    }
                }
            }

        }

        // The colon is a literal in this custom format, so the rounded seconds fill the digits:
        // 45.3 shows as 00:45.
        CountdownTimer.text = GameTimer.ToString("00:00");
        UpdateUI();
        switch (currentGameType) {
            case GameType.deathMatch:
                UpdateDeathMatch();
                break;
            case GameType.control:
                UpdateControl();
                break;
            // armegedan ends on the same timer check as death match.
            case GameType.armegedan:
                UpdateDeathMatch();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Set once by either end routine. It freezes the countdown, opens the restart input, and stops
    /// the end routines from running twice.
    /// </summary>
    public bool startedEnd;
    private void UpdateUI() {
        for (int i = 0; i < joinedPlayers.Length; i++) {
            if (joinedPlayers[i] != 0) {
                if (i == 0) {
                    UpdatePlayerOneUI();
                }else if(i == 1) {
                    UpdatePlayerTwoUI();
                }else if (i == 2) {
                    UpdatePlayerThreeUI();
                }else {
                    UpdatePlayerFourUI();
                }
            }
        }


       
    }
    private void UpdatePlayerOneUI() {
        // Death match shows the bare number; the other modes add a "Points:" prefix.
        if(currentGameType == GameType.deathMatch) {
            P1PointsText.text = PlayerOneBeh.Score.ToString();
        }else {
            P1PointsText.text = "Points:" + PlayerOneBeh.Score.ToString();
        }
        
    }
    private void UpdatePlayerTwoUI() {
        if (currentGameType == GameType.deathMatch) {
            P2PointsText.text = PlayerTwoBeh.Score.ToString();
        }else {
            P2PointsText.text = "Points:" + PlayerTwoBeh.Score.ToString();
        }
    }
    private void UpdatePlayerThreeUI() {
        if (currentGameType == GameType.deathMatch) {
            P3PointsText.text = PlayerThreeBeh.Score.ToString();
        }else {
            P3PointsText.text = "Points:" + PlayerThreeBeh.Score.ToString();
        }
        
    }
    private void UpdatePlayerFourUI() {
        if (currentGameType == GameType.deathMatch) {
            P4PointsText.text = PlayerFourBeh.Score.ToString();
        }else {
            P4PointsText.text = "Points:" + PlayerFourBeh.Score.ToString();
        }
    }

    private void UpdateDeathMatch() {
        if (GameTimer <= 0 && !startedEnd) {
            StartEndOfDeathMatch();
        }
    }
    private bool isDraw;
    private void StartEndOfDeathMatch() {
        startedEnd = true;
        // HighScore starts below every score, so the top scorer wins with its own score, even below
        // 0; equal top scores are a draw.
        int HighScore = int.MinValue;
        foreach(GameObject p in Players) {
            if (p.GetComponent<PlayerMovement>().Score > HighScore) {
                HighScore = p.GetComponent<PlayerMovement>().Score;              
            }
        }

        // Counts how many players share the top score; any count above 1 is a draw.
        int counter = 0;
        // winnerIndex is the top scorer's position in Players; the label takes the slot from its
        // playerID, so it is right with gaps in the slots.
        int winnerIndex = -1;
        for(int i = 0; i < Players.Count; i++) {
            if (Players[i].GetComponent<PlayerMovement>().Score == HighScore) {
                Debug.Log("Winner is player: " + i);
                counter ++;
                winnerIndex = i;
            }
        }

        // For scores 3, 5 and 5, HighScore is 5 and counter is 2, so the match is a draw. For 3, 5
        // and 2, counter is 1 and winnerIndex is 1.
        if(counter > 1) {
            isDraw = true;
            Debug.Log("Draw");
        } else {
            Debug.Log("Winner is " + winnerIndex) ;
        }


        if (!isDraw) {
            ResultScore.text = "Score: " + HighScore.ToString();
            // Substring(1) drops the leading letter of a playerID such as "P3", so the label reads
            // "Player 3".
            ResultPlayer.text = "Player " + Players[winnerIndex].GetComponent<PlayerMovement>().playerID.Substring(1);
        } else {
            ResultScore.text = HighScore.ToString() + " Points!";
            ResultPlayer.text = "DRAW!";
        }

        StartCoroutine(EndGame());
    }
    private void StartEndOfControl() {
        startedEnd = true;
        // In Control the search starts from 0. For scores 2, 0 and 4, HighScore becomes 4, one
        // player matches, and that player wins.
        int HighScore = 0;
        foreach (GameObject p in Players) {
            if (p.GetComponent<PlayerMovement>().Score > HighScore) {
                HighScore = p.GetComponent<PlayerMovement>().Score;
            }
        }

        int counter = 0;
        int winnerIndex = -1;
        for (int i = 0; i < Players.Count; i++) {
            if (Players[i].GetComponent<PlayerMovement>().Score == HighScore) {
                Debug.Log("Winner is: " + Players[i].GetComponent<PlayerMovement>().playerID);
                counter++;
                winnerIndex = i;
            }
        }

        if (counter > 1) {
            isDraw = true;
            Debug.Log("Draw");
        } else {
            Debug.Log("Winner is " + winnerIndex);
        }

        if (!isDraw) {
            ResultScore.text = HighScore.ToString() + " Points!";
            ResultPlayer.text = "Player " + (Players[winnerIndex].GetComponent<PlayerMovement>().playerID) ;
        } else {
            ResultScore.text = HighScore.ToString() + " Points!";
            ResultPlayer.text = "DRAW!";
        }

        StartCoroutine(EndGame());
    }

    private void UpdateControl() {
        if(GameTimer <= 0 && !startedEnd) {
            StartEndOfControl();
        }
    }

    /// <summary>
    /// The game-over splash shows at once and the result screen one second later; both stay up
    /// until the scene reloads.
    /// </summary>
    IEnumerator EndGame() {
        GameOverSplash.SetActive(true);
        yield return new WaitForSeconds(1f);
        GameResultScreen.SetActive(true);
    }

    private void UpdateArmegedan() {

    }

    /// <summary>
    /// Each call starts its own coroutine, so shakes can overlap and share originalCamPos and
    /// runningShakes.
    /// </summary>
    public void ShakeCamera(float mag, float dur) {
        StartCoroutine(Shake(mag, dur));
    }

    private Vector3 originalCamPos;
    /// <summary>
    /// Number of Shake coroutines still running; only the first of a group records the camera's
    /// resting position.
    /// </summary>
    private int runningShakes;

    private IEnumerator Shake(float magnitude, float duration) {
        {
            float elapsed = 0.0f;

            // The camera position is taken only when no other shake is running, so overlapping
            // shakes all put it back where it stood before the first.
            if (runningShakes++ == 0) {
                originalCamPos = Camera.main.transform.position;
            }

            while (elapsed < duration) {
                elapsed += Time.deltaTime;
                float percentComplete = elapsed / duration;
                // Damper stays 1 for the first 75% of the duration and then falls linearly to 0.
                // At 50% the clamp gives 0, so damper is 1; at 87.5% the clamp gives 0.5, so
                // damper is 0.5; at 100% damper is 0.
                float damper = 1.0f - Mathf.Clamp(4.0f * percentComplete - 3.0f, 0.0f, 1f);

                // map value to [-1, 1]
                float x = Random.value * 2.0f - 1.0f;
                float y = Random.value * 2.0f - 1.0f;
                x *= magnitude * damper;
                y *= magnitude * damper;

                // Only x and y are offset, and always from the saved position, so jitter does not
                // build up from frame to frame; z stays put.
                Camera.main.transform.position = new Vector3(originalCamPos.x + x, originalCamPos.y + y, originalCamPos.z);

                yield return null;
            }

            runningShakes--;
            Camera.main.transform.position = originalCamPos;
        }
    }
}
