// Engine stand-in (not the real engine): input, time, saved preferences, sound, animation, sprites,
// camera, particles, UI and scene loading, each with only the members the game's scripts call.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
    public enum KeyCode { A, D, M, Escape, LeftArrow, RightArrow }

    /// <summary>What the host says is pressed in this frame, and the axes it holds.</summary>
    public static class Input {
        public static bool anyKeyDown => Engine.pressed.Count > 0;
        public static bool GetKeyDown(KeyCode key) => Engine.pressed.Contains(key.ToString());
        public static bool GetKeyDown(string name) => Engine.pressed.Contains(name);
        public static bool GetButtonDown(string buttonName) => Engine.pressed.Contains(buttonName);
        public static float GetAxis(string axisName) => Engine.axes.TryGetValue(axisName, out var value) ? value : 0;
    }

    /// <summary>A fixed step of 0.02 s a frame.</summary>
    public static class Time {
        public static float deltaTime => 0.02f;
        public static float time => Engine.frame * deltaTime;
    }

    public static class Debug {
        public static void Log(object message) {
            System.Console.Error.WriteLine(message);
        }
    }

    public static class Application {
        public static void Quit() {
            Engine.Quit = true;
        }
    }

    /// <summary>Ints by key; Save writes them to PlayerPrefs.txt in the working folder, read back at start.</summary>
    public static class PlayerPrefs {
        const string FileName = "PlayerPrefs.txt";
        static readonly Dictionary<string, int> values = File.Exists(FileName)
            ? File.ReadAllLines(FileName).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string key) => values.TryGetValue(key, out var value) ? value : 0;
        public static bool HasKey(string key) => values.ContainsKey(key);

        public static void SetInt(string key, int value) {
            values[key] = value;
        }

        public static void Save() {
            File.WriteAllLines(FileName, values.Select(v => v.Key + "=" + v.Value));
        }
    }

    public class WaitForSeconds {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) {
            this.seconds = seconds;
        }
    }

    public class HideInInspector : System.Attribute { }

    public class AudioClip : Object { }

    public class Sprite : Object { }

    /// <summary>The speaker: a sound that plays is written to Engine.Output.</summary>
    public class AudioSource : Component {
        public bool mute;
        public float volume = 1;

        public void PlayOneShot(AudioClip clip) {
            if (!mute) {
                Engine.Output.WriteLine("sound: " + clip.name);
            }
        }
    }

    /// <summary>Keeps its parameters; a trigger is kept as true.</summary>
    public class Animator : Component {
        public Dictionary<string, bool> parameters = new Dictionary<string, bool>();

        public void SetTrigger(string name) {
            parameters[name] = true;
        }

        public void SetBool(string name, bool value) {
            parameters[name] = value;
        }

        internal override Component Clone() {
            var copy = (Animator)base.Clone();
            copy.parameters = new Dictionary<string, bool>(parameters);
            return copy;
        }
    }

    public class SpriteRenderer : Component {
        public Sprite sprite;
        public bool flipX;
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Camera : Component {
        public static Camera main => Engine.Objects.FirstOrDefault(g => g.activeInHierarchy && g.CompareTag("MainCamera"))?.GetComponent<Camera>();
    }

    /// <summary>Plays for duration seconds after Play, then stops by itself.</summary>
    public class ParticleSystem : Component {
        public float duration = 0.5f;
        float stopAt = -1;

        public bool isPlaying => Time.time < stopAt;
        public bool isStopped => !isPlaying;

        public void Play() {
            stopAt = Time.time + duration;
        }
    }
}

namespace UnityEngine.UI {
    public class Text : Component {
        public string text;
    }

    public class Image : Component {
        public Sprite sprite;
    }

    public class Button : Component { }
}

namespace UnityEngine.EventSystems {
    public class EventSystem : MonoBehaviour {
        public static EventSystem current;
        GameObject selected;

        void Awake() {
            current = this;
        }

        public void SetSelectedGameObject(GameObject selected) {
            this.selected = selected;
        }
    }
}

namespace UnityEngine.SceneManagement {
    /// <summary>The scene loads at the end of the frame.</summary>
    public static class SceneManager {
        public static void LoadScene(int sceneBuildIndex) {
            Engine.sceneToLoad = sceneBuildIndex;
        }
    }
}
