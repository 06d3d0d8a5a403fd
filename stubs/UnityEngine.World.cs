// Stand-in for the Unity engine (part): transforms, box colliders with raycasts and triggers,
// the camera, renderers with their visibility, and materials.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component
    {
        [SerializeField] internal Vector3 m_LocalPosition;
        [SerializeField] internal Quaternion m_LocalRotation = Quaternion.identity;
        [SerializeField] internal Vector3 m_LocalScale = Vector3.one;
        internal Transform m_Parent;
        internal List<Transform> m_Children = new List<Transform>();

        public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
        public Quaternion localRotation { get => m_LocalRotation; set => m_LocalRotation = value; }
        public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }

        public Vector3 position
        {
            get => m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition);
            set => m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation;
            set => m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
        }

        public Vector3 lossyScale => m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale);
        public Vector3 forward => rotation * Vector3.forward;
        public int childCount => m_Children.Count;
        public Transform GetChild(int index) => m_Children[index];
        /// <summary>
        /// Only a direct child whose name matches exactly is found; a path such as "a/b", which
        /// Unity's Find follows down the hierarchy, matches nothing here.
        /// </summary>
        public Transform Find(string name) => m_Children.FirstOrDefault(c => c.name == name);

        public Transform parent { get => m_Parent; set => SetParent(value, true); }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            bool was = gameObject.activeInHierarchy;
            var (p, r, s) = (position, rotation, lossyScale);
            m_Parent?.m_Children.Remove(this);
            m_Parent = parent;
            parent?.m_Children.Add(this);
            if (worldPositionStays)
            {
                position = p;
                rotation = r;
                localScale = parent == null ? s : Divide(s, parent.lossyScale);
            }
            if (was != gameObject.activeInHierarchy) Host.Activate(gameObject, !was);
        }

        static Vector3 Divide(Vector3 a, Vector3 b) => new Vector3(a.x / b.x, a.y / b.y, a.z / b.z);
        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        public Vector3 InverseTransformPoint(Vector3 p) => Divide(Quaternion.Inverse(rotation) * (p - position), lossyScale);
        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;
        public void Translate(Vector3 translation) => position += rotation * translation;
        public void Rotate(Vector3 eulers) => m_LocalRotation = m_LocalRotation * Quaternion.Euler(eulers);

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition, anchorMin, anchorMax, sizeDelta;
        /// <summary>
        /// Size comes from sizeDelta alone with the origin in the middle, which matches Unity only
        /// when anchorMin equals anchorMax and the pivot is centred.
        /// </summary>
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
    }

    /// <summary>A box: center and size in local space; its world box is axis-aligned, from the
    /// position and lossyScale.</summary>
    public class Collider : Component
    {
        public bool enabled = true, isTrigger;
        public Vector3 center, size = Vector3.one;

        internal Bounds WorldBox
        {
            get
            {
                // Rotation is ignored, so the box stays axis-aligned, whereas a Unity BoxCollider
                // turns with its transform.
                var s = transform.lossyScale;
                var box = Vector3.Scale(size, s);
                return new Bounds(transform.position + Vector3.Scale(center, s), new Vector3(Math.Abs(box.x), Math.Abs(box.y), Math.Abs(box.z)));
            }
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
    }

    public static class Physics
    {
        internal static HashSet<(Collider, Collider)> s_Touching = new HashSet<(Collider, Collider)>();

        static List<Collider> Colliders() => Host.Objects.Where(go => go.activeInHierarchy)
            .SelectMany(go => go.m_Components.OfType<Collider>()).Where(c => c.enabled).ToList();

        /// <summary>The nearest live collider along the ray, skipping one that holds the origin.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            hitInfo = default;
            var d = direction.normalized;
            float best = maxDistance;
            foreach (var c in Colliders())
            {
                var box = c.WorldBox;
                float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
                bool miss = false;
                for (int i = 0; i < 3 && !miss; i++)
                {
                    float o = Axis(origin, i), v = Axis(d, i), lo = Axis(box.min, i), hi = Axis(box.max, i);
                    if (Math.Abs(v) < 1e-7f) { miss = o < lo || o > hi; continue; }
                    float t1 = (lo - o) / v, t2 = (hi - o) / v;
                    enter = Math.Max(enter, Math.Min(t1, t2));
                    exit = Math.Min(exit, Math.Max(t1, t2));
                }
                if (miss || enter > exit || enter < 0 || enter > best) continue;
                best = enter;
                hitInfo = new RaycastHit { collider = c, point = origin + d * enter };
            }
            return hitInfo.collider != null;
        }

        static float Axis(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;

        static bool Overlap(Bounds a, Bounds b) =>
            a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y && a.min.z <= b.max.z && b.min.z <= a.max.z;

        /// <summary>OnTriggerEnter to both objects when a trigger starts to overlap another collider.</summary>
        internal static void SendTriggers()
        {
            var all = Colliders();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                    if ((all[i].isTrigger || all[j].isTrigger) && Overlap(all[i].WorldBox, all[j].WorldBox))
                        now.Add((all[i], all[j]));
            // Only OnTriggerEnter is sent, with no OnTriggerStay or OnTriggerExit, and no
            // Rigidbody is needed; Unity sends all three and only when one of the pair has a
            // Rigidbody.
            foreach (var (a, b) in now.Where(p => !s_Touching.Contains(p)).ToList())
            {
                foreach (var x in a.gameObject.m_Components.OfType<Behaviour>().ToList()) Host.Send(x, "OnTriggerEnter", b);
                foreach (var x in b.gameObject.m_Components.OfType<Behaviour>().ToList()) Host.Send(x, "OnTriggerEnter", a);
            }
            s_Touching = now;
        }
    }

    public class Camera : Behaviour
    {
        internal static List<Camera> s_Cameras = new List<Camera>();
        public float fieldOfView = 60;

        public static Camera main => s_Cameras.FirstOrDefault(c => c && c.isActiveAndEnabled && c.tag == "MainCamera");
        void OnEnable() => s_Cameras.Add(this);
        void OnDisable() => s_Cameras.Remove(this);

        float TanHalf => MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2);
        float Aspect => (float)Screen.width / Screen.height;

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            var l = transform.InverseTransformDirection(p - transform.position);
            return new Vector3(0.5f + l.x / (l.z * TanHalf * Aspect) / 2, 0.5f + l.y / (l.z * TanHalf) / 2, l.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            var l = new Vector3((s.x / Screen.width * 2 - 1) * s.z * TanHalf * Aspect, (s.y / Screen.height * 2 - 1) * s.z * TanHalf, s.z);
            return transform.position + transform.rotation * l;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        public Material(string name) { this.name = name; }
        public Color GetColor(string property) => m_Colors.TryGetValue(property, out var c) ? c : Color.black;
        public void SetColor(string property, Color color) => m_Colors[property] = color;
    }

    /// <summary>A renderer of a box mesh of the given local size.</summary>
    public class Renderer : Component
    {
        public Material material;
        public Vector3 size = Vector3.one;

        static IEnumerable<Vector3> Corners(Vector3 min, Vector3 max) => Enumerable.Range(0, 8).Select(i =>
            new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z));

        public Bounds bounds
        {
            get
            {
                var c = Corners(size / -2, size / 2).Select(transform.TransformPoint).ToList();
                Vector3 min = c.Aggregate(Vector3.Min), max = c.Aggregate(Vector3.Max);
                return new Bounds((min + max) / 2, max - min);
            }
        }

        /// <summary>Active, and its bounds at least partly inside the main camera's view.</summary>
        public bool isVisible
        {
            get
            {
                // Only the main camera counts and the answer is worked out on each read, whereas
                // Unity's isVisible is set by rendering in any camera, the scene view included.
                var cam = Camera.main;
                if (!gameObject.activeInHierarchy || cam == null) return false;
                var b = bounds;
                var v = Corners(b.min, b.max).Select(cam.WorldToViewportPoint).Where(p => p.z > 0).ToList();
                return v.Count > 0 && v.Min(p => p.x) <= 1 && v.Max(p => p.x) >= 0 && v.Min(p => p.y) <= 1 && v.Max(p => p.y) >= 0;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class TrailRenderer : Renderer
    {
        /// <summary>
        /// Empty here; Unity's Clear removes every point of the trail.
        /// </summary>
        public void Clear() { }
    }
}
