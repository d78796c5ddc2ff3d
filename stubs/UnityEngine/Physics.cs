// Stand-in for Unity's physics (UnityEngine): colliders (box, sphere, mesh and character
// controller, all treated as axis-aligned boxes), Rigidbody flags, layers and masks, Raycast,
// OverlapSphere, and the OnTriggerEnter / OnCollisionEnter messages sent when two colliders start
// to overlap. Only the members the scripts call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    [Serializable]
    public struct LayerMask
    {
        /// <summary>The layer names, as the project settings give them.</summary>
        public static readonly string[] layerNames = new[] { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" }
            .Concat(Enumerable.Repeat("", 26)).ToArray();

        public int value;
        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
        public static int NameToLayer(string layerName) { return Array.IndexOf(layerNames, layerName); }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point, normal;
        public float distance;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public class Collision
    {
        public Collider collider;
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public class Rigidbody : Component
    {
        public bool useGravity = true;
        public bool isKinematic;
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center;

        /// <summary>
        /// Every collider is tested as an axis-aligned box around Center: the center offset turns
        /// with the transform but the box itself does not, and a mesh collider is only its box.
        /// Unity rotates boxes with the object and tests meshes by their shape.
        /// </summary>
        internal virtual Vector3 HalfSize { get { return Vector3.zero; } }
        internal Vector3 Center { get { return transform.position + transform.rotation * center; } }
        internal Vector3 Min { get { return Center - HalfSize; } }
        internal Vector3 Max { get { return Center + HalfSize; } }

        internal bool Contains(Vector3 p)
        {
            Vector3 min = Min, max = Max;
            return p.x > min.x && p.x < max.x && p.y > min.y && p.y < max.y && p.z > min.z && p.z < max.z;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1, 1, 1);
        internal override Vector3 HalfSize { get { return size * 0.5f; } }
    }

    public class MeshCollider : BoxCollider { }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        /// <summary>
        /// A sphere counts as the cube around it, so points near the cube's corners give overlaps
        /// and hits that Unity's sphere would not.
        /// </summary>
        internal override Vector3 HalfSize { get { return new Vector3(radius, radius, radius); } }
    }

    public class CharacterController : Collider
    {
        public float height = 2f;
        public float radius = 0.5f;
        public bool isGrounded { get; private set; }
        internal override Vector3 HalfSize { get { return new Vector3(radius, height / 2f, radius); } }

        /// <summary>Moves by the motion, standing on the top of a solid collider it would sink into.</summary>
        public void Move(Vector3 motion)
        {
            float bottom = Min.y;
            transform.position += motion;
            isGrounded = false;
            if (motion.y > 0f) return;
            Vector3 c = Center;
            foreach (Collider ground in Physics.All(~0, QueryTriggerInteraction.Ignore))
            {
                if (ground == this || ground.transform.IsChildOf(transform)) continue;
                Vector3 min = ground.Min, max = ground.Max;
                if (c.x < min.x || c.x > max.x || c.z < min.z || c.z > max.z) continue;
                if (max.y <= bottom + 0.01f && Min.y <= max.y)
                {
                    transform.position += new Vector3(0f, max.y - Min.y, 0f);
                    isGrounded = true;
                }
            }
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        internal static readonly HashSet<(Collider, Collider)> overlaps = new HashSet<(Collider, Collider)>();

        internal static IEnumerable<Collider> All(int layerMask, QueryTriggerInteraction triggers)
        {
            return Engine.ActiveObjects().SelectMany(go => go.components).OfType<Collider>()
                .Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0
                    && !(c.isTrigger && triggers == QueryTriggerInteraction.Ignore));
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance)
        {
            return Raycast(origin, direction, out RaycastHit hit, maxDistance);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal);
        }

        /// <summary>The nearest collider the ray enters; one that holds the origin is not hit.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction triggers)
        {
            hitInfo = new RaycastHit();
            float best = maxDistance;
            bool found = false;
            foreach (Collider c in All(layerMask, triggers))
            {
                if (c.Contains(ray.origin)) continue;
                if (Enter(ray, c, out float distance, out Vector3 normal) && distance <= best)
                {
                    best = distance;
                    found = true;
                    hitInfo = new RaycastHit { collider = c, distance = distance, point = ray.origin + ray.direction * distance, normal = normal };
                }
            }
            return found;
        }

        static bool Enter(Ray ray, Collider c, out float distance, out Vector3 normal)
        {
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            normal = Vector3.zero;
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z };
            float[] d = { ray.direction.x, ray.direction.y, ray.direction.z };
            Vector3 minV = c.Min, maxV = c.Max;
            float[] min = { minV.x, minV.y, minV.z }, max = { maxV.x, maxV.y, maxV.z };
            for (int axis = 0; axis < 3; axis++)
            {
                if (Math.Abs(d[axis]) < 1E-08f)
                {
                    if (o[axis] < min[axis] || o[axis] > max[axis]) { distance = 0; return false; }
                    continue;
                }
                float t1 = (min[axis] - o[axis]) / d[axis], t2 = (max[axis] - o[axis]) / d[axis];
                float sign = t1 < t2 ? -1f : 1f;
                if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                if (t1 > near)
                {
                    near = t1;
                    normal = new Vector3(axis == 0 ? sign : 0, axis == 1 ? sign : 0, axis == 2 ? sign : 0);
                }
                far = Math.Min(far, t2);
            }
            distance = near;
            return near <= far && near >= 0f;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = ~0)
        {
            return All(layerMask, QueryTriggerInteraction.UseGlobal).Where(c =>
            {
                Vector3 min = c.Min, max = c.Max;
                Vector3 nearest = new Vector3(Mathf.Clamp(position.x, min.x, max.x), Mathf.Clamp(position.y, min.y, max.y), Mathf.Clamp(position.z, min.z, max.z));
                return Vector3.Distance(nearest, position) <= radius;
            }).ToArray();
        }

        static bool Overlap(Collider a, Collider b)
        {
            Vector3 amin = a.Min, amax = a.Max, bmin = b.Min, bmax = b.Max;
            return amin.x <= bmax.x && amax.x >= bmin.x && amin.y <= bmax.y && amax.y >= bmin.y && amin.z <= bmax.z && amax.z >= bmin.z;
        }

        /// <summary>Sends the enter messages for the pairs of colliders that began to overlap.</summary>
        internal static void Step()
        {
            // Only enter messages are sent here; pairs that stay overlapping or part get no Stay
            // or Exit message, unlike in Unity.
            List<Collider> colliders = All(~0, QueryTriggerInteraction.Collide).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (a.transform.IsChildOf(b.transform) || b.transform.IsChildOf(a.transform) || !Overlap(a, b)) continue;
                    now.Add((a, b));
                    if (overlaps.Contains((a, b))) continue;
                    // Trigger messages go out even when neither object has a Rigidbody; Unity
                    // sends none between two static colliders.
                    if (a.isTrigger || b.isTrigger)
                    {
                        Engine.SendMessage(a.gameObject, "OnTriggerEnter", b);
                        Engine.SendMessage(b.gameObject, "OnTriggerEnter", a);
                    }
                    else if (a.GetComponent<Rigidbody>() != null || b.GetComponent<Rigidbody>() != null)
                    {
                        Engine.SendMessage(a.gameObject, "OnCollisionEnter", new Collision { collider = b });
                        Engine.SendMessage(b.gameObject, "OnCollisionEnter", new Collision { collider = a });
                    }
                }
            }
            overlaps.Clear();
            overlaps.UnionWith(now);
        }
    }
}
