// Test helpers: drive the start program's scenes the way a player types commands.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// xUnit makes a new instance for each test, so the constructor resets the engine state that tests
/// share: the sound log, the saved mute flag and every player axis. Tests also run one at a time.
/// </summary>
public abstract class Play {
    protected readonly StringWriter sounds = new StringWriter();

    protected Play() {
        Engine.Output = sounds;
        PlayerPrefs.SetInt("isMuted", 0);
        for (int i = 1; i <= 4; i++) {
            Engine.SetAxis("HorizontalP" + i, 0);
        }
    }

    protected static void Start(int scene) => Program.Boot(scene);

    protected static void Run(params string[] commands) {
        foreach (var command in commands) {
            Program.Run(command);
        }
    }

    /// <summary>Saves the choices as the menu does (game type, then slots 1-4: 1 human, -1 computer,
    /// 0 empty) and loads the match.</summary>
    protected static void StartMatch(int gameType, params int[] slots) {
        // Needs at least four slot values, since fewer make slots[i] throw.
        PlayerPrefs.SetInt("GameType", gameType);
        for (int i = 0; i < 4; i++) {
            PlayerPrefs.SetInt("Player" + (i + 1), slots[i]);
        }
        Start(2);
    }

    /// <summary>
    /// Throws InvalidOperationException when no object has the name.
    /// </summary>
    protected static GameObject Find(string name) => Engine.Objects.First(g => g.name == name);
    protected static bool Shown(string name) => Find(name).activeInHierarchy;
    protected static string TextOf(string name) => Find(name).GetComponent<Text>().text;
    protected static string SpriteOf(string name) => Find(name).GetComponent<Image>().sprite.name;
    protected static PlayerMovement Player(string id) => Engine.Objects.Select(g => g.GetComponent<PlayerMovement>()).First(p => p != null && p.playerID == id);
    /// <summary>
    /// Distance from the world origin in the XY plane, which the match tests use as the height
    /// above the ground.
    /// </summary>
    protected static float Height(Component c) => ((Vector2)c.transform.position).magnitude;
    protected static float Distance(Component a, Component b) => ((Vector2)a.transform.position - (Vector2)b.transform.position).magnitude;
    /// <summary>
    /// Counts only whole log lines of the form "sound: name", so other output in the log is
    /// ignored.
    /// </summary>
    protected int Count(string sound) => sounds.ToString().Split(Environment.NewLine).Count(l => l == "sound: " + sound);
}
