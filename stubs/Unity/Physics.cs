// Stand-in for Unity's physics (UnityEngine), plainly: axis-aligned boxes, gravity, bodies that stop
// at solid boxes, contacts, triggers and rays. Written here, not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// An axis-aligned box around center, moved and scaled by the transform; rotation is not applied.
    /// </summary>
    public class Collider : Component
    {
        public bool isTrigger;
        public Vector3 center;

        internal virtual Vector3 Size => Vector3.one;

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    if (t.GetComponent<Rigidbody>() is { } body) return body;
                }
                return null;
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        internal override Vector3 Size => size;
    }

    /// <summary>
    /// A box of height and twice the radius, moved by Move and stopped by solid boxes outside its own
    /// hierarchy.
    /// </summary>
    public class CharacterController : Collider
    {
        public float height = 2;
        public float radius = 0.5f;

        internal override Vector3 Size => new Vector3(2 * radius, height, 2 * radius);

        public bool isGrounded { get; private set; }

        public void Move(Vector3 motion)
        {
            var boxes = Physics.Boxes();
            var own = boxes.Where(b => b.collider == this).ToList();
            var others = boxes.Where(b => !Physics.IsInside(b.collider.transform, transform)).ToList();
            isGrounded = Physics.Sweep(transform, own, others, motion, new List<(Collider, Collider)>())[1] && motion.y < 0;
        }
    }

    /// <summary>
    /// A body that falls and moves with its velocity unless kinematic.
    /// </summary>
    public class Rigidbody : Component
    {
        public float mass = 1;
        public Vector3 velocity;
        public bool isKinematic;

        public Vector3 position
        {
            get => transform.position;
            set => transform.position = value;
        }

        public Quaternion rotation
        {
            get => transform.rotation;
            set => transform.rotation = value;
        }

        public void AddForce(Vector3 force)
        {
            if (!isKinematic) velocity += force * (Engine.Step / mass);
        }

        public void MovePosition(Vector3 newPosition)
        {
            position = newPosition;
        }
    }

    /// <summary>
    /// What a body met, and the impulse: its mass times the speed it lost.
    /// </summary>
    public class Collision
    {
        public Collider collider;
        public Vector3 impulse;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
        public Transform transform => collider.transform;
    }

    /// <summary>
    /// A set of layers as bits.
    /// </summary>
    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int mask) => new LayerMask { value = mask };

        public static int NameToLayer(string layerName) => Array.IndexOf(Engine.Layers, layerName);
    }

    /// <summary>
    /// Steps the bodies, tells scripts of contacts and triggers, and casts rays.
    /// </summary>
    public static class Physics
    {
        private const float Gravity = -9.81f;
        private const float Skin = 1e-4f;

        private static readonly bool[,] Ignored = new bool[32, 32];
        private static HashSet<(Collider, Collider)> _touching = new HashSet<(Collider, Collider)>();
        private static HashSet<(Collider, Collider)> _contacts = new HashSet<(Collider, Collider)>();

        internal class Box
        {
            public Collider collider;
            public Rigidbody body;
            public Vector3 min;
            public Vector3 max;
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            Ignored[layer1, layer2] = Ignored[layer2, layer1] = ignore;
        }

        /// <summary>
        /// The nearest box on the mask's layers along the ray, skipping a box that the ray starts in.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            direction = direction.normalized;
            foreach (var box in Boxes().Where(b => (layerMask & (1 << b.collider.gameObject.layer)) != 0))
            {
                if (Enumerable.Range(0, 3).All(i => origin[i] > box.min[i] && origin[i] < box.max[i])) continue;
                float near = 0, far = hitInfo.collider == null ? maxDistance : hitInfo.distance;
                for (var axis = 0; axis < 3 && near <= far; axis++)
                {
                    if (MathF.Abs(direction[axis]) < 1e-9f)
                    {
                        if (origin[axis] < box.min[axis] || origin[axis] > box.max[axis]) near = float.PositiveInfinity;
                        continue;
                    }
                    var a = (box.min[axis] - origin[axis]) / direction[axis];
                    var b = (box.max[axis] - origin[axis]) / direction[axis];
                    near = MathF.Max(near, MathF.Min(a, b));
                    far = MathF.Min(far, MathF.Max(a, b));
                }
                if (near <= far) hitInfo = new RaycastHit { collider = box.collider, distance = near };
            }
            return hitInfo.collider != null;
        }

        internal static List<Box> Boxes() => Engine.Objects.Where(o => o.live && o.activeInHierarchy)
            .SelectMany(o => o.components.OfType<Collider>()).Select(c =>
            {
                var centre = c.transform.TransformPoint(c.center);
                var extents = Vector3.Scale(c.Size, c.transform.lossyScale) / 2;
                return new Box { collider = c, body = c.attachedRigidbody, min = centre - extents, max = centre + extents };
            }).ToList();

        internal static bool IsInside(Transform t, Transform root)
        {
            for (; t != null; t = t.parent)
            {
                if (t == root) return true;
            }
            return false;
        }

        private static bool Overlap(Box a, Box b, int axis = -1, float shift = 0)
        {
            for (var i = 0; i < 3; i++)
            {
                var move = i == axis ? shift : 0;
                if (a.min[i] + move >= b.max[i] - Skin || b.min[i] >= a.max[i] + move - Skin) return false;
            }
            return true;
        }

        private static bool Collide(Collider a, Collider b) => !Ignored[a.gameObject.layer, b.gameObject.layer];

        /// <summary>
        /// Moves the own boxes by motion an axis at a time; an axis stops at the face of a solid box it
        /// would newly overlap (boxes it already overlaps don't stop it). Returns the stopped axes.
        /// </summary>
        internal static bool[] Sweep(Transform mover, List<Box> own, List<Box> others, Vector3 motion, List<(Collider, Collider)> hits)
        {
            var stopped = new bool[3];
            for (var axis = 0; axis < 3; axis++)
            {
                var step = motion[axis];
                if (step == 0) continue;
                foreach (var mine in own.Where(b => !b.collider.isTrigger))
                {
                    foreach (var other in others)
                    {
                        if (other.collider.isTrigger || own.Contains(other) || !Collide(mine.collider, other.collider)) continue;
                        if (Overlap(mine, other) || !Overlap(mine, other, axis, step)) continue;
                        step = step > 0
                            ? MathF.Max(0, other.min[axis] - mine.max[axis])
                            : MathF.Min(0, other.max[axis] - mine.min[axis]);
                        stopped[axis] = true;
                        hits.Add((mine.collider, other.collider));
                    }
                }
                foreach (var mine in own)
                {
                    mine.min[axis] += step;
                    mine.max[axis] += step;
                }
                var position = mover.position;
                position[axis] += step;
                mover.position = position;
            }
            return stopped;
        }

        /// <summary>
        /// Moves a body out of each solid box it overlaps, the shortest way that isn't down.
        /// </summary>
        private static void PushOut(Transform mover, List<Box> own, List<Box> others)
        {
            foreach (var mine in own.Where(b => !b.collider.isTrigger))
            {
                foreach (var other in others.Where(b => !b.collider.isTrigger && !own.Contains(b) && Collide(mine.collider, b.collider) && Overlap(mine, b)))
                {
                    var shift = Enumerable.Range(0, 3)
                        .SelectMany(i => new[] { (i, other.max[i] - mine.min[i]), (i, other.min[i] - mine.max[i]) })
                        .Where(s => s.i != 1 || s.Item2 > 0).OrderBy(s => MathF.Abs(s.Item2)).First();
                    var move = Vector3.zero;
                    move[shift.i] = shift.Item2;
                    foreach (var box in own)
                    {
                        box.min += move;
                        box.max += move;
                    }
                    mover.position += move;
                }
            }
        }

        /// <summary>
        /// One physics step: gravity and motion of each loose body, then OnTriggerEnter/OnTriggerStay for
        /// overlaps of a trigger with a solid box, where one side has a Rigidbody or CharacterController,
        /// then OnCollisionEnter for each new contact.
        /// </summary>
        internal static void Simulate()
        {
            var boxes = Boxes();
            var contacts = new Dictionary<(Collider, Collider), Vector3>();
            foreach (var group in boxes.Where(b => b.body is { isKinematic: false }).GroupBy(b => b.body).ToList())
            {
                var (body, own) = (group.Key, group.ToList());
                var before = body.velocity + new Vector3(0, Gravity * Engine.Step, 0);
                var hits = new List<(Collider, Collider)>();
                PushOut(body.transform, own, boxes);
                var stopped = Sweep(body.transform, own, boxes, before * Engine.Step, hits);
                var after = before;
                for (var axis = 0; axis < 3; axis++)
                {
                    if (stopped[axis]) after[axis] = 0;
                }
                if (stopped[1] && before.y < 0)
                {
                    // Resting on something: no sliding.
                    after.x = after.z = 0;
                }
                body.velocity = after;
                foreach (var hit in hits) contacts[hit] = (before - after) * body.mass;
            }

            var touching = new HashSet<(Collider, Collider)>();
            for (var i = 0; i < boxes.Count; i++)
            {
                for (var j = i + 1; j < boxes.Count; j++)
                {
                    Box a = boxes[i], b = boxes[j];
                    if (a.collider.isTrigger == b.collider.isTrigger || !Overlap(a, b) || a.collider.gameObject == b.collider.gameObject
                        || a.body != null && a.body == b.body || !Collide(a.collider, b.collider) || !HasBody(a) && !HasBody(b)) continue;
                    touching.Add((a.collider, b.collider));
                }
            }

            foreach (var (a, b) in touching.Where(t => !_touching.Contains(t)))
            {
                Tell(a, "OnTriggerEnter", b);
                Tell(b, "OnTriggerEnter", a);
            }
            foreach (var (a, b) in touching)
            {
                Tell(a, "OnTriggerStay", b);
                Tell(b, "OnTriggerStay", a);
            }
            _touching = touching;
            foreach (var ((mine, other), impulse) in contacts.Where(c => !_contacts.Contains(c.Key)))
            {
                Tell(mine, "OnCollisionEnter", new Collision { collider = other, impulse = impulse });
                Tell(other, "OnCollisionEnter", new Collision { collider = mine, impulse = impulse });
            }
            _contacts = contacts.Keys.ToHashSet();
        }

        private static bool HasBody(Box box) => box.body != null || box.collider is CharacterController;

        /// <summary>
        /// A collider's messages go to its object's scripts and to those on its rigidbody's object.
        /// </summary>
        private static void Tell(Collider c, string message, object argument)
        {
            Engine.SendMessage(c.gameObject, message, argument);
            var body = c.attachedRigidbody;
            if (body != null && body.gameObject != c.gameObject) Engine.SendMessage(body.gameObject, message, argument);
        }
    }
}
