using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

/// <summary>
/// Splash screen that waits for any key or joystick 1 button, then loads scene 1 after a one second
/// delay.
/// </summary>
public class ControllerScreen : MonoBehaviour {

    void Start() {
        
    }
    void Update() {
        if (Input.anyKeyDown) {

            StartCoroutine(waitAndLoad());
        }
        // Only joystick 1 buttons 0 to 19 are polled. A press while a load waits starts no second
        // load.
        for (int i = 0; i < 20; i++) {

            if (Input.GetKeyDown("joystick 1 button " + i)) {
                StartCoroutine(waitAndLoad());
            }
        }

    }
    private bool loading;

    IEnumerator waitAndLoad() {
        if (loading) {
            yield break;
        }
        loading = true;
        yield return new WaitForSeconds(1f);
        SceneManager.LoadScene(1);
    }
}
