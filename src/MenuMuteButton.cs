/*
 * Toggles mute for the menu from a button click or the M key, stores the flag on a MenuBehaviour
 * and saves it under the isMuted PlayerPrefs key as 1 or 0. Start caches the button's Image and
 * the sprites taken from the MutedImage and MuteImage objects, then shows the sprite that matches
 * the saved value. The cached sprites must be set before any toggle swaps them.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MenuMuteButton : MonoBehaviour {

    public GameObject MuteImage;
    public GameObject MutedImage;
    public Button muteButton;
    public MenuBehaviour menuBehaviour;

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
        if (menuBehaviour.IsMuted) {
            UnMute();
        } else {
            Mute();
        }
        // Clearing the UI selection leaves the button unfocused after a click or a key press.
        EventSystem.current.SetSelectedGameObject(null);
    }


    public void Mute() {
        menuBehaviour.IsMuted = true;
        ChangeImage();
        PlayerPrefs.SetInt(muteString, 1);
        PlayerPrefs.Save();
    }

    public void UnMute() {
        menuBehaviour.IsMuted = false;
        ChangeImage();
        PlayerPrefs.SetInt(muteString, 0);
        PlayerPrefs.Save();
    }

    public void ChangeImage() {
        if (menuBehaviour.IsMuted) {
            buttonImage.sprite = _mutedSprite;
        } else {
            buttonImage.sprite = _unmutedSprite;
        }
    }

    public void StartChangeImage() {
        // With no saved value, the button keeps whatever sprite it already has.
        if (PlayerPrefs.HasKey(muteString)) {
            if (PlayerPrefs.GetInt(muteString) == 1) {
                buttonImage.sprite = _mutedSprite;
            } else {
                buttonImage.sprite = _unmutedSprite;
            }
        }
    }


}
