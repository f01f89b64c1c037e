// Engine stand-in (not the real engine): 2D physics with circles only. Bodies add force/mass*dt to their
// velocity each step and move (no built-in gravity); touching solid circles are pushed apart and told
// once per touch; triggers are told every step they touch a body and once when they part.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public class Rigidbody2D : Component {
        public Vector2 velocity;
        public float inertia;
        public float mass = 1;
        internal Vector2 force;

        public void AddForce(Vector2 f) {
            force += f;
        }
    }

    public class Collider2D : Component {
        public bool isTrigger;
    }

    public class CircleCollider2D : Collider2D {
        public float radius = 0.5f;
    }

    public class Collision2D {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
    }

    public static class LayerMask {
        /// <summary>
        /// Only "Ground" (8) and "Default" (0) are known here, and any other name gives -1; Unity
        /// looks names up in the project's layer settings.
        /// </summary>
        public static int NameToLayer(string layerName) => layerName == "Ground" ? 8 : layerName == "Default" ? 0 : -1;
    }

    /// <summary>
    /// Linecast here returns a bool, while Unity's returns a RaycastHit2D that converts to true
    /// only when something was hit.
    /// </summary>
    public static class Physics2D {
        static HashSet<(CircleCollider2D, CircleCollider2D)> touching = new HashSet<(CircleCollider2D, CircleCollider2D)>();

        static List<T> Live<T>() => Engine.Objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<T>()).Where(c => c != null).ToList();

        /// <summary>True when the segment crosses a collider on a layer in the mask.</summary>
        public static bool Linecast(Vector2 start, Vector2 end, int layerMask) {
            foreach (var c in Live<CircleCollider2D>().Where(c => (layerMask & 1 << c.gameObject.layer) != 0)) {
                Vector2 along = end - start, centre = c.transform.position;
                float t = Mathf.Clamp(Vector2.Dot(centre - start, along) / System.Math.Max(Vector2.Dot(along, along), 1e-6f), 0, 1);
                if ((start + along * t - centre).magnitude <= c.radius) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Unity also sends OnTriggerEnter2D, OnCollisionStay2D and OnCollisionExit2D, but this
        /// stub never does, so a trigger's first message is a stay and solid contacts get no exit.
        /// </summary>
        internal static void Step() {
            foreach (var body in Live<Rigidbody2D>()) {
                body.velocity += body.force * (Time.deltaTime / body.mass);
                body.force = new Vector2();
                body.transform.position += (Vector3)(body.velocity * Time.deltaTime);
            }
            var colliders = Live<CircleCollider2D>();
            var now = new HashSet<(CircleCollider2D, CircleCollider2D)>();
            var events = new List<(GameObject, string, object)>();
            for (int i = 0; i < colliders.Count; i++) {
                for (int j = i + 1; j < colliders.Count; j++) {
                    CircleCollider2D a = colliders[i], b = colliders[j];
                    Rigidbody2D bodyA = a.GetComponent<Rigidbody2D>(), bodyB = b.GetComponent<Rigidbody2D>();
                    Vector2 apart = (Vector2)b.transform.position - (Vector2)a.transform.position;
                    float distance = apart.magnitude, reach = a.radius + b.radius;
                    if (bodyA == null && bodyB == null || distance > reach + 0.001f) {
                        continue;
                    }
                    var pair = (a, b);
                    now.Add(pair);
                    if (a.isTrigger || b.isTrigger) {
                        events.Add((a.gameObject, "OnTriggerStay2D", b));
                        events.Add((b.gameObject, "OnTriggerStay2D", a));
                        continue;
                    }
                    if (!touching.Contains(pair)) {
                        events.Add((a.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = b.gameObject }));
                        events.Add((b.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = a.gameObject }));
                    }
                    // Push apart along the line between the centres and take away the approaching speed.
                    Vector2 normal = distance > 0 ? apart * (1 / distance) : new Vector2(0, 1);
                    float overlap = System.Math.Max(0, reach - distance) * (bodyA != null && bodyB != null ? 0.5f : 1);
                    if (bodyA != null) {
                        a.transform.position -= (Vector3)(normal * overlap);
                        bodyA.velocity -= normal * System.Math.Max(0, Vector2.Dot(bodyA.velocity, normal));
                    }
                    if (bodyB != null) {
                        b.transform.position += (Vector3)(normal * overlap);
                        bodyB.velocity += normal * System.Math.Max(0, -Vector2.Dot(bodyB.velocity, normal));
                    }
                }
            }
            foreach (var (a, b) in touching.Where(p => !now.Contains(p) && (p.Item1.isTrigger || p.Item2.isTrigger))) {
                events.Add((a.gameObject, "OnTriggerExit2D", b));
                events.Add((b.gameObject, "OnTriggerExit2D", a));
            }
            touching = now;
            foreach (var (target, message, argument) in events) {
                Engine.SendTo(target, message, argument);
            }
        }
    }
}
