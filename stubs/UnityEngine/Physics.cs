// Stand-in for the Unity engine: plain physics (velocity integration, forces, overlap queries and
// trigger messages between sphere and axis-aligned box colliders). No layer matrix: scripts filter.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public struct LayerMask
    {
        int m_Mask;

        public int value
        {
            get { return m_Mask; }
            set { m_Mask = value; }
        }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_Mask = intVal; return m; }
    }

    public class Rigidbody : Component
    {
        Vector3 m_Velocity;
        bool m_IsKinematic;
        public Vector3 angularVelocity;
        public bool useGravity = true;
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public float maxAngularVelocity = 7f;
        [NonSerialized] Vector3 force, torque;

        public Vector3 velocity
        {
            get { return m_Velocity; }
            set { m_Velocity = value; }
        }

        /// <summary>Turning kinematic on clears the motion.</summary>
        public bool isKinematic
        {
            get { return m_IsKinematic; }
            set
            {
                if (value && !m_IsKinematic)
                {
                    m_Velocity = Vector3.zero;
                    angularVelocity = Vector3.zero;
                }
                m_IsKinematic = value;
            }
        }

        public void AddForce(Vector3 f, ForceMode mode)
        {
            if (m_IsKinematic) return;
            switch (mode)
            {
                case ForceMode.Force: force += f / mass; break;
                case ForceMode.Acceleration: force += f; break;
                case ForceMode.Impulse: m_Velocity += f / mass; break;
                case ForceMode.VelocityChange: m_Velocity += f; break;
            }
        }

        public void AddRelativeTorque(Vector3 t, ForceMode mode)
        {
            if (m_IsKinematic) return;
            Vector3 world = transform.rotation * t;
            switch (mode)
            {
                case ForceMode.Force: torque += world / mass; break;
                case ForceMode.Acceleration: torque += world; break;
                case ForceMode.Impulse: angularVelocity += world / mass; break;
                case ForceMode.VelocityChange: angularVelocity += world; break;
            }
        }

        /// <summary>Pushes away from the centre, linearly weaker out to the radius.</summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode)
        {
            Vector3 centre = explosionPosition - Vector3.up * upwardsModifier;
            Vector3 away = transform.position - centre;
            float distance = away.magnitude;
            if (explosionRadius > 0f && distance > explosionRadius) return;
            float falloff = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
            Vector3 dir = distance > 0f ? away / distance : Vector3.up;
            AddForce(dir * explosionForce * falloff, mode);
        }

        internal void Integrate(float dt)
        {
            if (m_IsKinematic)
            {
                force = torque = Vector3.zero;
                return;
            }
            m_Velocity += force * dt;
            if (useGravity) m_Velocity += Physics.gravity * dt;
            m_Velocity *= Mathf.Clamp01(1f - drag * dt);
            angularVelocity += torque * dt;
            angularVelocity *= Mathf.Clamp01(1f - angularDrag * dt);
            if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;
            force = torque = Vector3.zero;
            Transform t = transform;
            t.position += m_Velocity * dt;
            if (angularVelocity != Vector3.zero)
            {
                t.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity) * t.rotation;
            }
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody rb = t.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        internal bool Live { get { return enabled && !destroyed && go.activeInHierarchy; } }

        internal virtual bool Overlaps(Vector3 centre, float radius) { return false; }
        internal virtual void Reach(out Vector3 centre, out float radius) { centre = transform.position; radius = 0f; }
        internal virtual bool Overlaps(Collider other) { return false; }

        internal static float Largest(Vector3 s) { return Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); }

        internal static bool SphereBox(Vector3 c, float r, Vector3 min, Vector3 max)
        {
            Vector3 p = new Vector3(Mathf.Clamp(c.x, min.x, max.x), Mathf.Clamp(c.y, min.y, max.y), Mathf.Clamp(c.z, min.z, max.z));
            return (p - c).sqrMagnitude <= r * r;
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        public Vector3 center;

        internal Vector3 WorldCentre { get { return transform.TransformPoint(center); } }
        internal float WorldRadius { get { return radius * Largest(transform.lossyScale); } }

        internal override bool Overlaps(Vector3 c, float r)
        {
            float sum = WorldRadius + r;
            return (WorldCentre - c).sqrMagnitude <= sum * sum;
        }

        internal override bool Overlaps(Collider other)
        {
            return other.Overlaps(WorldCentre, WorldRadius);
        }

        internal override void Reach(out Vector3 c, out float r)
        {
            c = WorldCentre;
            r = WorldRadius;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        public Vector3 center;

        /// <summary>
        /// The box stays aligned to the world axes and ignores the transform's rotation, while
        /// Unity's BoxCollider turns with its object.
        /// </summary>
        internal void Bounds(out Vector3 min, out Vector3 max)
        {
            Vector3 c = transform.TransformPoint(center);
            Vector3 s = transform.lossyScale;
            Vector3 half = new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), Mathf.Abs(size.z * s.z)) * 0.5f;
            min = c - half;
            max = c + half;
        }

        internal override void Reach(out Vector3 c, out float r)
        {
            Vector3 min, max;
            Bounds(out min, out max);
            c = (min + max) * 0.5f;
            r = (max - min).magnitude * 0.5f;
        }

        internal override bool Overlaps(Vector3 c, float r)
        {
            Vector3 min, max;
            Bounds(out min, out max);
            return SphereBox(c, r, min, max);
        }

        internal override bool Overlaps(Collider other)
        {
            BoxCollider box = other as BoxCollider;
            if (box == null) return other.Overlaps(this);
            Vector3 aMin, aMax, bMin, bMax;
            Bounds(out aMin, out aMax);
            box.Bounds(out bMin, out bMax);
            return aMin.x <= bMax.x && aMax.x >= bMin.x && aMin.y <= bMax.y && aMax.y >= bMin.y && aMin.z <= bMax.z && aMax.z >= bMin.z;
        }
    }

    public static class Physics
    {
        public const int AllLayers = -1;
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        static HashSet<long> touching = new HashSet<long>();

        internal static void Reset()
        {
            touching.Clear();
            gravity = new Vector3(0f, -9.81f, 0f);
        }

        /// <summary>Pairs of destroyed colliders are forgotten with them.</summary>
        internal static void Forget()
        {
            HashSet<int> live = new HashSet<int>();
            foreach (Collider c in Engine.colliders) live.Add(c.GetInstanceID());
            touching.RemoveWhere(k => !live.Contains((int)(k >> 32)) || !live.Contains((int)(k & 0xffffffffL)));
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            return OverlapSphere(position, radius, AllLayers);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            List<Collider> found = new List<Collider>();
            foreach (Collider c in Engine.colliders)
            {
                if (c.Live && ((1 << c.gameObject.layer) & layerMask) != 0 && c.Overlaps(position, radius)) found.Add(c);
            }
            return found.ToArray();
        }

        /// <summary>One step a frame: bodies move, then trigger pairs get Enter once and Stay after.</summary>
        internal static void Simulate(float dt)
        {
            foreach (Rigidbody rb in Engine.bodies.ToArray())
            {
                if (!rb.destroyed && rb.gameObject.activeInHierarchy) rb.Integrate(dt);
            }
            List<Collider> live = Engine.colliders.FindAll(c => c.Live);
            int n = live.Count;
            Rigidbody[] owners = new Rigidbody[n];
            Vector3[] centres = new Vector3[n];
            float[] reach = new float[n];
            for (int i = 0; i < n; i++)
            {
                owners[i] = live[i].attachedRigidbody;
                live[i].Reach(out centres[i], out reach[i]);
            }
            HashSet<long> now = new HashSet<long>();
            List<Collider[]> enter = new List<Collider[]>();
            List<Collider[]> stay = new List<Collider[]>();
            for (int i = 0; i < n; i++)
            {
                Collider a = live[i];
                for (int j = i + 1; j < n; j++)
                {
                    Collider b = live[j];
                    // Pairs of two solid colliders are skipped, so nothing here pushes bodies
                    // apart or sends collision messages, while Unity resolves such contacts and
                    // sends OnCollisionEnter.
                    if (!a.isTrigger && !b.isTrigger) continue;
                    // Two colliders with no Rigidbody at all still trigger each other here, unlike
                    // Unity, which needs a Rigidbody on at least one collider of the pair for
                    // trigger messages.
                    if (owners[i] != null && ReferenceEquals(owners[i], owners[j])) continue;
                    float sum = reach[i] + reach[j];
                    if ((centres[i] - centres[j]).sqrMagnitude > sum * sum || !a.Overlaps(b)) continue;
                    long key = ((long)a.GetInstanceID() << 32) | (uint)b.GetInstanceID();
                    now.Add(key);
                    (touching.Contains(key) ? stay : enter).Add(new Collider[] { a, b });
                }
            }
            // A pair that stopped touching is just left out of the new set, so no OnTriggerExit is
            // ever sent, unlike Unity.
            touching = now;
            Dispatch(enter, true);
            Dispatch(stay, false);
        }

        static void Dispatch(List<Collider[]> pairs, bool enter)
        {
            foreach (Collider[] pair in pairs)
            {
                if (!pair[0].Live || !pair[1].Live) continue;
                Engine.SendTrigger(pair[0], pair[1], enter);
                if (!pair[0].Live || !pair[1].Live) continue;
                Engine.SendTrigger(pair[1], pair[0], enter);
            }
        }
    }
}
