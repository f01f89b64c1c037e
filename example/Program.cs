// The start program: does the engine's part. It registers the scene builders, loads scene 0, then
// reads a command a line from standard input, runs the frames and prints what a player would see.
//   Submit ReadyP1      press these buttons or keys in one frame, then run one more (an underscore stands for a space)
//   HorizontalP1=1      hold an axis at a value
//   wait 1.5            run frames for that many seconds with nothing pressed
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program {
    public static void Main() {
        Boot(0);
        Console.WriteLine(View());
        string line;
        while (!Engine.Quit && (line = Console.ReadLine()) != null) {
            Run(line);
            Console.WriteLine(View());
        }
    }

    public static void Boot(int scene) {
        Engine.AddScene(0, Scenes.Splash);
        Engine.AddScene(1, Scenes.Menu);
        Engine.AddScene(2, Scenes.Match);
        Engine.Load(scene);
    }

    public static void Run(string command) {
        var words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 2 && words[0] == "wait") {
            for (int i = (int)Math.Round(Number(words[1]) / Time.deltaTime); i > 0; i--) {
                Engine.Frame();
            }
            return;
        }
        var press = new List<string>();
        foreach (var word in words) {
            var axis = word.Split('=');
            if (axis.Length == 2) {
                Engine.SetAxis(axis[0], Number(axis[1]));
            } else {
                press.Add(word.Replace('_', ' '));
            }
        }
        Engine.Frame(press.ToArray());
        // One more frame, so that what the press changed shows, as a screen shows it a frame later.
        Engine.Frame();
    }

    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    /// <summary>The scene number and a line for each active object that shows something.</summary>
    public static string View() {
        var lines = new List<string> { "scene " + Engine.Scene };
        foreach (var g in Engine.Objects.Where(g => g.activeInHierarchy)) {
            string shown = "";
            if (g.GetComponent<Text>() is Text text) {
                shown += $" \"{text.text}\"";
            }
            if (g.GetComponent<Image>() is Image image) {
                shown += $" [{image.sprite.name}]";
            }
            if (g.GetComponent<SpriteRenderer>() is SpriteRenderer sprite) {
                float angle = (g.transform.eulerAngles.z % 360 + 360) % 360;
                shown += At(g) + (Math.Round(angle) % 360 != 0 ? $" turned {angle:0}" : "") + (sprite.color.a < 1 ? $" alpha {sprite.color.a:0.00}" : "") + (sprite.flipX ? " facing left" : "");
            }
            if (g.GetComponent<Camera>() != null || g.GetComponent<ParticleSystem>() != null) {
                shown += At(g);
            }
            if (g.GetComponent<PlayerMovement>() is PlayerMovement player) {
                var shownParameters = player.anim.parameters.Where(p => p.Value).Select(p => p.Key);
                shown += $" {player.playerID} {(player.isHuman ? "human" : "computer")} health {player.CurrentHealth} score {player.Score}{(player.died ? " dead" : "")} [{string.Join(" ", shownParameters)}]";
            }
            if (g.GetComponent<MenuMusic>() != null || g.GetComponent<GameOverVolume>() != null) {
                var music = g.GetComponent<AudioSource>();
                shown += (music.mute ? " muted" : " playing") + $" volume {music.volume:0.00}";
            }
            if (shown != "") {
                lines.Add("  " + g.name + shown);
            }
        }
        return string.Join(Environment.NewLine, lines);
    }

    static string At(GameObject g) => string.Format(CultureInfo.InvariantCulture, " at ({0:0.00}, {1:0.00})", g.transform.position.x, g.transform.position.y);
}
