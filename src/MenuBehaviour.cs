/*
 * Drives the main menu as three screens: home, game type and player join. The flags
 * isGameTypeScreen and isPlayerJoinScreen choose which branch of Update handles input. On the home
 * screen any key opens the game-type screen. There, left and right cycle a highlight and Submit
 * picks Control (1) or Battle (2). On the join screen the per-player ready buttons toggle human
 * slots, and AddAi and RemoveAi fill or clear slots 2 to 4. Submit, once player one has joined,
 * writes the choices to PlayerPrefs and loads scene 2, where GameController reads them.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class MenuBehaviour : MonoBehaviour {

    private bool isGameTypeScreen;
    private bool isPlayerJoinScreen;
    private bool inCredits;

    public bool LoadingLevel;

    public GameObject GameTypeScreen;
    public GameObject PlayerJoinScreen;

    public int _index;
    public int _entries;

    public int SelectionIndex;
    /// <summary>
    /// Set in the inspector. The index wraps between 0 and MaxIndex, but the highlight only moves
    /// for indexes 0 and 1.
    /// </summary>
    public int MaxIndex;

    public GameObject highlight;

    public GameObject highlightPosition1;
    public GameObject highlightPosition2;

    /// <summary>
    /// Stays 0 until a game type is picked, then holds 1 for Control or 2 for Battle and is saved
    /// as "GameType".
    /// </summary>
    private int selectedGameType;

    private const int MaxPlayers = 4;

    /// <summary>
    /// Number of filled slots, capped at MaxPlayers by AddPlayer; Humans and AiPlayers split it.
    /// </summary>
    public int players;
    public int Humans;
    public int AiPlayers;

    //Player UI objects
    public GameObject Player1ReadyObj;
    public GameObject Player1JoinObj;
    public GameObject Player1AIObj;
    public GameObject Player2ReadyObj;
    public GameObject Player2JoinObj;
    public GameObject Player2AIObj;
    public GameObject Player3ReadyObj;
    public GameObject Player3JoinObj;
    public GameObject Player3AIObj;
    public GameObject Player4ReadyObj;
    public GameObject Player4JoinObj;
    public GameObject Player4AIObj;

    public bool IsMuted;
    private string muteString = "isMuted";

    private AudioSource audioSource;
    public AudioClip clickSound;
    public AudioClip hoverSound;
    public AudioClip errorSound;
    public AudioClip readySound;
    public AudioClip unreadySound;
    public Text GameTypeText;

    private bool playerOneJoined;
    /// <summary>
    /// One entry per slot: 0 empty, 1 human, -1 AI. The same value is passed as playerType to
    /// UnReadyPlayerUI.
    /// </summary>
    private int[] joinedPlayers = new int[MaxPlayers];

    //Controller

    bool _lHorizontalLast = false;
    bool _rHorizontalLast = false;
    bool _tVerticalLast = false;
    bool _bVerticalLast = false;


    bool _lHorizontal = false;
    bool _rHorizontal = false;
    bool _tVertical = false;
    bool _bVertical = false;

    public GameObject HomeScreen;

    void Start() {
        audioSource = GetComponent<AudioSource>();
        selectedGameType = 0;

        if (PlayerPrefs.HasKey(muteString)) {
            if (PlayerPrefs.GetInt(muteString) == 0) {
                IsMuted = false;
            } else {
                IsMuted = true;
            }
        }
    }

    void Update() {
        // Applied every frame, so a change to IsMuted takes effect at once.
        audioSource.mute = IsMuted;
        ControllerUpdate();

        if (!isGameTypeScreen && !isPlayerJoinScreen) {
            GameTypeText.text = "Start";
            if (Input.anyKeyDown) {
                OpenGameTypeScreen();
            }
            // Joystick 1 buttons 0 to 19 also open the screen, as on the title screen.
            for (int i = 0; i < 20; i++) {
                if(Input.GetKeyDown("joystick 1 button " + i)){
                    OpenGameTypeScreen();
                }
            }
        } else if(isGameTypeScreen) {

            // Right is checked first, so pressing both directions in one frame moves right.
            if (_rHorizontal || Input.GetKeyDown(KeyCode.D) || Input.GetKeyDown(KeyCode.RightArrow)) {
                IncreaseSelectionIndex();
                audioSource.PlayOneShot(hoverSound);
            } else if (_lHorizontal || Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.LeftArrow)) {
                audioSource.PlayOneShot(hoverSound);
                DecreaseSelectionIndex();
            }

            if (Input.GetButtonDown("Submit")) {
                SelectIndex(SelectionIndex);
                audioSource.PlayOneShot(clickSound);
            }

            // Cancel goes back to the home screen without keeping the highlighted choice.
            if (Input.GetButtonDown("Cancel")) {
                CloseGameTypeScreen();
                OpenHomeScreen();
            }

            if(SelectionIndex == 0) {
                GameTypeText.text = "Control";
            }else {
                GameTypeText.text = "Battle";
            }
        }  else if(isPlayerJoinScreen) {
            // Each ready button toggles its own slot only; a slot held by an AI answers with the
            // error sound.
            if (Input.GetButtonDown("ReadyP1")) {
                JoinPlayer(0);
            }
            if (Input.GetButtonDown("ReadyP2")) {
                JoinPlayer(1);
            }
            if (Input.GetButtonDown("ReadyP3")) {
                JoinPlayer(2);
            }
            if (Input.GetButtonDown("ReadyP4")) {
                JoinPlayer(3);
            }

            if (Input.GetButtonDown("AddAi")) {
                AddAi();
            }

            if (Input.GetButtonDown("RemoveAi")) {
                RemoveAi();
            }

            //to start with atleast 1 player
            if (players > 0 && playerOneJoined) {
                if (Input.GetButtonDown("Submit")) {
                    StartGame();
                }
            }

            // Backing out clears every slot and counter and reopens the game-type screen.
            if (Input.GetButtonDown("Cancel")) {
                ClosePlayerJoinScreen();
            }

        }
        // Must run last, so that the next frame's ControllerUpdate compares against this frame's
        // stick state.
        ControllerUpdateLastState();
    }

    /// <summary>
    /// Toggles a slot between empty and human and keeps the counts and icons in step. A slot
    /// holding an AI (-1) cannot be taken until RemoveAi frees it.
    /// </summary>
    private void JoinPlayer(int playerno) {
        if(joinedPlayers[playerno] == 0) {
            audioSource.PlayOneShot(readySound);
            joinedPlayers[playerno] = 1;
            ReadyPlayerUI(playerno, 1);
            AddPlayer(true);
            if (playerno == 0) {
                playerOneJoined = true;
            }

        } else if(joinedPlayers[playerno] == 1) {
            audioSource.PlayOneShot(unreadySound);
            joinedPlayers[playerno] = 0;
            UnReadyPlayerUI(playerno, 1);
            RemovePlayer(true);
            if (playerno == 0) {
                playerOneJoined = false;
            }
        } else {
            audioSource.PlayOneShot(errorSound);
        }
    }

    private void JoinPlayerOne() {
        if (joinedPlayers[0] == 0) {
            
            joinedPlayers[0] = 1;
            ReadyPlayerUI(0, 1);
            AddPlayer(true);
        } else if (joinedPlayers[0] == 1) {
            joinedPlayers[0] = 0;
            UnReadyPlayerUI(0, 1);
            RemovePlayer(true);
        } else {
            //just return, cant join anyway
        }
    }

    /// <summary>
    /// A playerType of 1 shows the Ready object; any other value shows the AI object. The Join
    /// prompt is hidden either way.
    /// </summary>
    private void ReadyPlayerUI(int playerNo, int playerType) {
        switch (playerNo) {
            case 0:
                Player1JoinObj.SetActive(false);
                if (playerType == 1) {
                    Player1ReadyObj.SetActive(true);
                } else {
                    Player1AIObj.SetActive(true);
                }
                break;
            case 1:
                Player2JoinObj.SetActive(false);
                if (playerType == 1) {
                    Player2ReadyObj.SetActive(true);
                } else {
                    Player2AIObj.SetActive(true);
                }
                break;
            case 2:
                Player3JoinObj.SetActive(false);
                if (playerType == 1) {
                    Player3ReadyObj.SetActive(true);
                } else {
                    Player3AIObj.SetActive(true);
                }
                break;
            case 3:
                Player4JoinObj.SetActive(false);
                if (playerType == 1) {
                    Player4ReadyObj.SetActive(true);
                } else {
                    Player4AIObj.SetActive(true);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Reverses ReadyPlayerUI. With playerType 0, which ResetPlayerJoinScreen passes for empty
    /// slots, the else branch hides the AI object and the Join prompt comes back.
    /// </summary>
    private void UnReadyPlayerUI(int playerNo, int playerType) {
        switch (playerNo) {
            case 0:
                if (playerType == 1) {
                    Player1ReadyObj.SetActive(false);
                } else {
                    Player1AIObj.SetActive(false);
                }
                Player1JoinObj.SetActive(true);
                break;
            case 1:
                Player2JoinObj.SetActive(true);
                if (playerType == 1) {
                    Player2ReadyObj.SetActive(false);
                } else {
                    Player2AIObj.SetActive(false);
                }
                break;
            case 2:
                Player3JoinObj.SetActive(true);
                if (playerType == 1) {
                    Player3ReadyObj.SetActive(false);
                } else {
                    Player3AIObj.SetActive(false);
                }
                break;
            case 3:
                Player4JoinObj.SetActive(true);
                if (playerType == 1) {
                    Player4ReadyObj.SetActive(false);
                } else {
                    Player4AIObj.SetActive(false);
                }
                break;
            default:
                break;
        }
    }

    private void AddPlayer(bool human) {
        // At four players neither counter changes.
        if (players < MaxPlayers) {
            players ++;
            if (human) {
                Humans++;
            } else {
                AiPlayers++;
            }
        }
    }

    private void RemovePlayer(bool human) {
        // At zero players neither counter changes.
        if (players > 0) {
            players--;
            if (human) {
                Humans--;
            } else {
                AiPlayers--;
            }
        }
    }

    private void AddAi() {
        // Slot 0 is never given to an AI, so the search starts at slot 1 and fills the lowest
        // empty slot: for slots 1, 0, 1, 0 the AI takes slot 1. If slots 1 to 3 are all filled,
        // nothing happens and no sound plays.
        for(int i = 1; i < MaxPlayers; i++) {
            if (joinedPlayers[i] == 0) {
                audioSource.PlayOneShot(readySound);
                joinedPlayers[i] = -1;
                ReadyPlayerUI(i, -1);
                AddPlayer(false);
                break;
            }
        }
    }

    private void RemoveAi() {
        // Searches from the last slot down to slot 1, so the highest AI is removed first and human
        // slots are never touched.
        for (int i = joinedPlayers.Length-1; i > 0; i--) {
            if (joinedPlayers[i] == -1) {
                audioSource.PlayOneShot(unreadySound);
                joinedPlayers[i] = 0;
                UnReadyPlayerUI(i, -1);
                RemovePlayer(false);
                break;
            }
        }
    }

    private void OpenGameTypeScreen() {
        CloseHomeScreen();
        isGameTypeScreen = true;
        GameTypeScreen.SetActive(true);
        // The highlight resets to the first entry each time the screen opens.
        SelectionIndex = 0;
        UpdateSelectionHighlight(SelectionIndex);
        _entries = 2;
    }

    private void CloseGameTypeScreen() {
        isGameTypeScreen = false;
        GameTypeScreen.SetActive(false);
    }

    /// <summary>
    /// The join screen opens before the game-type flag clears; both happen within the same call, so
    /// Update never sees both screens active.
    /// </summary>
    public void SelectGametype(int type) {
        selectedGameType = type;
        OpenPlayerJoinScreen();
        CloseGameTypeScreen();
    }

    private void OpenPlayerJoinScreen() {
        isPlayerJoinScreen = true;
        PlayerJoinScreen.SetActive(true);
    }

    private void ClosePlayerJoinScreen() {
        // Reset must come before the flags change, since it reads each slot's value to choose
        // which icon to hide.
        ResetPlayerJoinScreen();
        isPlayerJoinScreen = false;
        PlayerJoinScreen.SetActive(false);
        OpenGameTypeScreen();
    }

    private void ResetPlayerJoinScreen() {
        for(int i = 0; i < joinedPlayers.Length; i++) {
            UnReadyPlayerUI(i, joinedPlayers[i]);
            joinedPlayers[i] = 0;
        }
        players = 0;
        Humans = 0;
        AiPlayers = 0;
        playerOneJoined = false;
    }

    private void ControllerUpdate(){

        // Reads the analog values, so a small stick tilt past zero already counts as a press; a
        // negative vertical value sets _tVertical.
        float horizontal = Input.GetAxis("HorizontalP1");
        float vertical = Input.GetAxis("Vertical");

        _lHorizontal = false;
        _rHorizontal = false;
        _tVertical = false;
        _bVertical = false;

        if (horizontal < 0 && !_lHorizontalLast) {
            _lHorizontal = true;
            _rHorizontal= false;
        }else if(horizontal > 0 && !_rHorizontalLast) {
            _rHorizontal = true;
            _lHorizontal = false;
        }

        if (vertical < 0 && !_tVerticalLast) {
            _tVertical = true;
            _bVertical= false;
        }else if(vertical > 0 && !_bVerticalLast) {
            _bVertical = true;
            _tVertical = false;
        }
    }

    private void ControllerUpdateLastState() {
        _rHorizontalLast = Input.GetAxis("HorizontalP1") > 0;
        _lHorizontalLast = Input.GetAxis("HorizontalP1") < 0;
        _tVerticalLast = Input.GetAxis("Vertical") < 0;
        _bVerticalLast = Input.GetAxis("Vertical") > 0;
    }

    /// <summary>
    /// Index 0 maps to type 1 (Control) and index 1 to type 2 (Battle). GameController treats 1 as
    /// Control and any other value as death match.
    /// </summary>
    public void SelectIndex(int index) {
        switch (index) {
            case 0:
                SelectGametype(1); //game 1 = control
                break;
            case 1:
                SelectGametype(2); // game 2 = Battle
                break;
            default:
                break;
        }
    }

    public void IncreaseSelectionIndex() {
        // With MaxIndex 1, pressing right at index 1 gives 2, which wraps to 0.
        SelectionIndex ++;
        if(SelectionIndex > MaxIndex) {
            SelectionIndex = 0;
        }

        UpdateSelectionHighlight(SelectionIndex);
    }

    public void DecreaseSelectionIndex() {
        // Going below 0 wraps to MaxIndex, so left on the first entry selects the last.
        SelectionIndex--;
        if(SelectionIndex < 0) {
            SelectionIndex = MaxIndex;
        }

        UpdateSelectionHighlight(SelectionIndex);
    }

    private void UpdateSelectionHighlight(int index) {
        switch (index) {
            case 0:
                highlight.transform.position = highlightPosition1.transform.position;
                break;
            case 1:
                highlight.transform.position = highlightPosition2.transform.position;
                break;
            default: 
                break;
        }
    }

    private void StartGame() {
        // GameController.Start reads these same five keys in scene 2. Save writes them out before
        // the scene changes.
        PlayerPrefs.SetInt("GameType", selectedGameType);
        PlayerPrefs.SetInt("Player1", joinedPlayers[0]);
        PlayerPrefs.SetInt("Player2", joinedPlayers[1]);
        PlayerPrefs.SetInt("Player3", joinedPlayers[2]);
        PlayerPrefs.SetInt("Player4", joinedPlayers[3]);
        PlayerPrefs.Save();
        SceneManager.LoadScene(2);
    }

    private void CloseHomeScreen() {
        HomeScreen.SetActive(false);
    }

    private void OpenHomeScreen() {
        HomeScreen.SetActive(true);
    }
}
