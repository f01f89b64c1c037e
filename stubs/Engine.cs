// Engine stand-in (not the real engine): the frame loop the host program drives. It keeps the scene's
// objects, sends the scripts their messages by name (Awake, Start, FixedUpdate, Update and the physics
// ones), runs coroutines, destroys objects, loads scenes from the builders the host registered and
// holds what the host says is pressed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public static class Engine {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly HashSet<string> pressed = new HashSet<string>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static int frame;
        internal static int? sceneToLoad;
        static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();
        static readonly Dictionary<GameObject, float> doomed = new Dictionary<GameObject, float>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        class Routine {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public float wakeAt;
        }

        /// <summary>Where the speaker stand-in writes the sounds that play.</summary>
        public static TextWriter Output = Console.Out;
        public static int Scene { get; private set; }
        public static bool Quit { get; internal set; }
        /// <summary>The scene's objects, prefabs left out.</summary>
        public static IEnumerable<GameObject> Objects => objects.Where(g => !g.prefab);

        public static void AddScene(int index, Action build) {
            builders[index] = build;
        }

        /// <summary>Holds an axis at a value until it is set again.</summary>
        public static void SetAxis(string name, float value) {
            axes[name] = value;
        }

        /// <summary>Keeps an object and its children out of the scene until it is copied.</summary>
        public static void Prefab(GameObject g) {
            g.prefab = true;
            foreach (var child in g.transform.children) {
                Prefab(child.gameObject);
            }
        }

        /// <summary>Destroys every object and builds scene index with its registered builder.</summary>
        public static void Load(int index) {
            foreach (var g in objects) {
                g.destroyed = true;
            }
            objects.Clear();
            doomed.Clear();
            routines.Clear();
            sceneToLoad = null;
            Scene = index;
            builders[index]();
            foreach (var g in objects.ToList()) {
                Wake(g);
            }
        }

        /// <summary>Runs one frame of Time.deltaTime with the named buttons and keys pressed.</summary>
        public static void Frame(params string[] press) {
            pressed.Clear();
            pressed.UnionWith(press);
            frame++;
            for (int i = 0; i < objects.Count; i++) {
                foreach (var script in Scripts(objects[i])) {
                    Awaken(script);
                    if (!script.started) {
                        script.started = true;
                        Send(script, "Start");
                    }
                }
            }
            SendAll("FixedUpdate");
            Physics2D.Step();
            SendAll("Update");
            foreach (var routine in routines.ToList()) {
                if (routine.owner == null || routine.wakeAt <= Time.time + 0.001f && !Step(routine)) {
                    routines.Remove(routine);
                }
            }
            foreach (var due in doomed.Where(d => d.Value <= Time.time + 0.001f).ToList()) {
                doomed.Remove(due.Key);
                Kill(due.Key);
            }
            if (sceneToLoad.HasValue) {
                Load(sceneToLoad.Value);
            }
            pressed.Clear();
        }

        internal static void Wake(GameObject g) {
            foreach (var script in Scripts(g)) {
                Awaken(script);
            }
            foreach (var child in g.transform.children.ToList()) {
                Wake(child.gameObject);
            }
        }

        static void Awaken(MonoBehaviour script) {
            if (!script.awake) {
                script.awake = true;
                Send(script, "Awake");
            }
        }

        static IEnumerable<MonoBehaviour> Scripts(GameObject g) =>
            g.prefab || g.destroyed || !g.activeInHierarchy ? Enumerable.Empty<MonoBehaviour>() : g.components.OfType<MonoBehaviour>().ToList();

        static void SendAll(string message) {
            foreach (var script in objects.ToList().SelectMany(Scripts).ToList()) {
                if (script.started && script.gameObject.activeInHierarchy) {
                    Send(script, message);
                }
            }
        }

        /// <summary>Sends a message to every script of an active object.</summary>
        internal static void SendTo(GameObject g, string message, object argument) {
            foreach (var script in Scripts(g)) {
                Send(script, message, argument);
            }
        }

        static void Send(Component target, string message, object argument = null) {
            var key = (target.GetType(), message);
            if (!methods.TryGetValue(key, out var method)) {
                methods[key] = method = target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            method?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : new[] { argument }, null);
        }

        // A coroutine runs to its first yield at once; null waits a frame, WaitForSeconds game time.
        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator steps) {
            var routine = new Routine { owner = owner, steps = steps };
            if (Step(routine)) {
                routines.Add(routine);
            }
        }

        static bool Step(Routine routine) {
            if (!routine.steps.MoveNext()) {
                return false;
            }
            var wait = routine.steps.Current as WaitForSeconds;
            routine.wakeAt = Time.time + (wait == null ? Time.deltaTime / 2 : wait.seconds);
            return true;
        }

        internal static void Destroy(GameObject g, float at) {
            if (g != null) {
                doomed[g] = doomed.TryGetValue(g, out var sooner) ? Math.Min(sooner, at) : at;
            }
        }

        static void Kill(GameObject g) {
            g.destroyed = true;
            objects.Remove(g);
            foreach (var child in g.transform.children) {
                Kill(child.gameObject);
            }
        }
    }
}
