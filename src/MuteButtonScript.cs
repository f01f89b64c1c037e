/*
 * Toggles the game-wide mute flag on GameController.instance from a button click or the M key, and
 * saves it under the isMuted PlayerPrefs key as 1 or 0. Other scripts check that flag before
 * making sound, so a change takes effect at once. Start caches the button's Image and the sprites
 * of the MutedImage and MuteImage objects, then shows the sprite that matches the saved value.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MuteButtonScript : MonoBehaviour {

    public GameObject MuteImage;
    public GameObject MutedImage;
    public Button muteButton;

    Image buttonImage;
    Sprite _mutedSprite;
    Sprite _unmutedSprite;

    string muteString = "isMuted";

    // Use this for initialization
    void Start () {

        buttonImage = muteButton.GetComponent<Image>();

        _mutedSprite = MutedImage.GetComponent<Image>().sprite;
        _unmutedSprite = MuteImage.GetComponent<Image>().sprite;
        StartChangeImage();
    }

    private void Update() {
        if (Input.GetKeyDown(KeyCode.M)) {
            MuteController();
        }
    }

    //Changes Images, Mutes/Unmutes and Saves in Player Prefs
    public void MuteController() {
        // The current flag picks the direction, so repeated presses alternate between muted and
        // unmuted.
        if (GameController.instance.IsMuted) {
            UnMute();
        } else {
            Mute();
        }
        EventSystem.current.SetSelectedGameObject(null);
    }

    public void Mute() {
        GameController.instance.IsMuted = true;
        ChangeImage();
        PlayerPrefs.SetInt(muteString, 1);
        PlayerPrefs.Save();
    }

    public void UnMute() {
        GameController.instance.IsMuted = false;
        ChangeImage();
        PlayerPrefs.SetInt(muteString, 0);
        PlayerPrefs.Save();
    }

    public void ChangeImage() {
        if (GameController.instance.IsMuted) {
            buttonImage.sprite = _mutedSprite;
        } else {
            buttonImage.sprite = _unmutedSprite;
        }
    }

    public void StartChangeImage() {
        // Only the sprite follows the saved value here, and a missing key leaves the button sprite
        // unchanged.
        if (PlayerPrefs.HasKey(muteString)) {
            if (PlayerPrefs.GetInt(muteString) == 1) {
                buttonImage.sprite = _mutedSprite;
            } else {
                buttonImage.sprite = _unmutedSprite;
            }
        }
    }
}
