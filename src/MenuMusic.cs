using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Keeps the menu music's mute state in step with the menu's IsMuted every frame.
/// </summary>
public class MenuMusic : MonoBehaviour {

    public MenuBehaviour mb;
    private AudioSource audioSource;
	// Use this for initialization
	void Start () {
        audioSource = GetComponent<AudioSource>();

    }
	
	// Update is called once per frame
	void Update () {
        audioSource.mute = mb.IsMuted;
    }
}
