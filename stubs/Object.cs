// Engine stand-in (not the real engine): objects, components, transforms and scripts, with only the
// members the game's scripts call, plus the few a host program needs to build a scene.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public class Object {
        public string name;
        internal bool destroyed;

        internal virtual bool Gone => destroyed;

        // A destroyed object compares equal to null, as the scripts expect.
        public static bool operator ==(Object a, Object b) {
            bool aGone = a is null || a.Gone, bGone = b is null || b.Gone;
            return aGone || bGone ? aGone && bGone : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : this == null;
        public override int GetHashCode() => base.GetHashCode();

        // Copies the whole object with children and components; references into the copied tree point
        // into the copy. The copy is in the scene and gets Awake at once.
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
            var source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            var copy = Copy(source, null, map);
            copy.transform.position = position;
            // The rotation argument is ignored and the copy's root turn is reset to 0, unlike
            // Unity, which applies the rotation given.
            copy.transform.angle = 0;
            foreach (var component in map.Values.OfType<Component>().Where(c => !(c is Transform))) {
                for (var type = component.GetType(); type != typeof(Component); type = type.BaseType) {
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                        if (field.GetValue(component) is Object value && map.TryGetValue(value, out var inCopy)) {
                            field.SetValue(component, inCopy);
                        }
                    }
                }
            }
            Engine.Wake(copy);
            return (T)map[original];
        }

        static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> map) {
            var copy = new GameObject(parent == null ? source.name + "(Clone)" : source.name) { tag = source.tag, layer = source.layer, active = source.active };
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.parent = parent;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.angle = source.transform.angle;
            foreach (var component in source.components.Skip(1)) {
                // MemberwiseClone leaves list and array fields shared with the original, whereas
                // Unity gives the copy its own; of the shown components, only Animator copies its
                // dictionary.
                var clone = component.Clone();
                clone.gameObject = copy;
                clone.awake = clone.started = false;
                copy.components.Add(clone);
                map[component] = clone;
            }
            foreach (var child in source.transform.children) {
                Copy(child.gameObject, copy.transform, map);
            }
            return copy;
        }

        // Takes effect at the end of the frame, or after the delay, children included.
        public static void Destroy(Object obj, float t = 0) {
            // A component passed here is dropped, since only GameObjects reach the engine, unlike
            // Unity, which removes that component.
            Engine.Destroy(obj as GameObject, Time.time + t);
        }
    }

    public class GameObject : Object {
        public string tag = "Untagged";
        public int layer;
        internal bool active = true;
        internal bool prefab;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name) {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) {
            // Only the flag changes: no OnEnable or OnDisable is sent, unlike in Unity.
            active = value;
        }

        public bool CompareTag(string value) => tag == value;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new() {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }
    }

    public class Component : Object {
        internal bool awake, started;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        internal override bool Gone => destroyed || gameObject.destroyed;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        internal virtual Component Clone() => (Component)MemberwiseClone();
    }

    public class MonoBehaviour : Component {
        public void StartCoroutine(IEnumerator routine) {
            Engine.StartCoroutine(this, routine);
        }
    }

    // 2D only: a position relative to the parent and a turn about z in degrees; children follow and
    // turn with their parent.
    public class Transform : Component {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        internal float angle;

        public Vector3 localPosition { get; set; }
        float worldAngle => angle + (parentTransform == null ? 0 : parentTransform.worldAngle);
        public Vector3 eulerAngles => new Vector3(0, 0, worldAngle);
        public Vector3 right => Turn(new Vector3(1, 0, 0), worldAngle);

        // Keeps the world position, as the engine does.
        public Transform parent {
            get => parentTransform;
            set {
                // Only the world position is kept; the local turn stays, so the world angle
                // changes with the new parent. Unity keeps the world rotation as well.
                var world = position;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = world;
            }
        }

        public Vector3 position {
            get => parentTransform == null ? localPosition : parentTransform.position + Turn(localPosition, parentTransform.worldAngle);
            set => localPosition = parentTransform == null ? value : Turn(value - parentTransform.position, -parentTransform.worldAngle);
        }

        public Vector3 up {
            get => Turn(new Vector3(0, 1, 0), worldAngle);
            set => angle += (float)System.Math.Atan2(-value.x, value.y) * 180 / (float)System.Math.PI - worldAngle;
        }

        public void Rotate(Vector3 eulers) {
            angle += eulers.z;
        }

        static Vector3 Turn(Vector3 v, float degrees) {
            double r = degrees * System.Math.PI / 180, c = System.Math.Cos(r), s = System.Math.Sin(r);
            return new Vector3((float)(v.x * c - v.y * s), (float)(v.x * s + v.y * c), v.z);
        }
    }
}
