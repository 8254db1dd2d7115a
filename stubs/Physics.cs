// Stand-in for the Unity engine's 2D physics, written from what this game's scripts call: it is not
// the engine. Bodies fall and move; static boxes hold what lands on their top.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public class Rigidbody2D : Component {
        public Vector2 velocity;
        public float gravityScale = 1, mass = 1;
        internal Vector2 force;
        internal BoxCollider2D ground;

        // Applied over the next fixed step.
        public void AddForce(Vector2 force) => this.force += force;
    }

    // Holds its body in place when it has no connected body; breaks on the next step at breakForce 0.
    public class HingeJoint2D : Behaviour {
        public Rigidbody2D connectedBody;
        public float breakForce = float.PositiveInfinity;
    }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D {
        public Vector2 size = new Vector2(1, 1);

        internal Vector2 HalfSize() {
            var scale = transform.lossyScale;
            return new Vector2(size.x * Math.Abs(scale.x) / 2, size.y * Math.Abs(scale.y) / 2);
        }

        internal bool Overlaps(Vector2 point, Vector2 halfSize) {
            Vector2 center = transform.position, half = HalfSize();
            return Math.Abs(center.x - point.x) < half.x + halfSize.x && Math.Abs(center.y - point.y) < half.y + halfSize.y;
        }
    }

    // Turned by 180 it lets bodies through from above.
    public class PlatformEffector2D : Behaviour {
        public float rotationalOffset;
    }

    public class Collision2D {
        public GameObject gameObject { get; }

        internal Collision2D(GameObject gameObject) { this.gameObject = gameObject; }
    }

    public static class Physics2D {
        public static Vector2 gravity = new Vector2(0, -9.81f);

        static T[] All<T>() where T : Component => Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();

        // Boxes are only ever turned by 0 or 180 here, so the angle leaves them as they are.
        public static Collider2D OverlapBox(Vector2 point, Vector2 size, float angle, int layerMask) =>
            All<BoxCollider2D>().FirstOrDefault(c => (layerMask & 1 << c.gameObject.layer) != 0 && c.Overlaps(point, size * 0.5f));

        internal static void Simulate(float step) {
            foreach (var joint in All<HingeJoint2D>().Where(j => j.breakForce == 0)) joint.Kill();
            var statics = All<BoxCollider2D>().Where(c => !c.GetComponent<Rigidbody2D>()).ToArray();
            foreach (var body in All<Rigidbody2D>()) {
                var joint = body.GetComponent<HingeJoint2D>();
                if (joint && !joint.connectedBody) {
                    body.velocity = Vector2.zero;
                    continue;
                }
                body.velocity += gravity * (body.gravityScale * step) + body.force * (step / body.mass);
                body.force = Vector2.zero;
                Vector3 from = body.transform.position, to = from + (Vector3)(body.velocity * step);
                var box = body.GetComponent<BoxCollider2D>();
                var landed = box && body.velocity.y <= 0 ? statics.FirstOrDefault(c => Lands(box, c, from, to)) : null;
                if (landed) {
                    to.y = landed.transform.position.y + landed.HalfSize().y + box.HalfSize().y;
                    body.velocity.y = 0;
                }
                body.transform.position = to;
                if (landed && landed != body.ground)
                    foreach (var behaviour in body.gameObject.components.OfType<MonoBehaviour>().ToArray())
                        behaviour.Call("OnCollisionEnter2D", new Collision2D(landed.gameObject));
                body.ground = landed;
            }
        }

        // Whether a box moving from one place to another comes down onto the top of a static box.
        static bool Lands(BoxCollider2D box, BoxCollider2D floor, Vector3 from, Vector3 to) {
            var effector = floor.GetComponent<PlatformEffector2D>();
            if (effector && effector.rotationalOffset == 180) return false;
            Vector2 half = box.HalfSize(), floorHalf = floor.HalfSize(), center = floor.transform.position;
            float top = center.y + floorHalf.y;
            return Math.Abs(to.x - center.x) < half.x + floorHalf.x && from.y - half.y >= top - 1e-4f && to.y - half.y < top;
        }
    }
}
