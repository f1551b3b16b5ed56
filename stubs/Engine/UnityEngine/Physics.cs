// Stand-in for UnityEngine's colliders, Rigidbody, RaycastHit and Physics' sphere and capsule casts.
// A collider is taken as a sphere of its size around its centre.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public Vector3 center;

        internal virtual float Extent { get { return 0.5f; } }

        internal float Radius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return Extent * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            }
        }
    }

    public sealed class SphereCollider : Collider
    {
        public float radius = 0.5f;

        internal override float Extent { get { return radius; } }
    }

    public sealed class CapsuleCollider : Collider
    {
        public float radius = 0.5f;
        public float height = 2f;

        internal override float Extent { get { return Math.Max(radius, height / 2); } }
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        internal override float Extent { get { return Math.Max(size.x, Math.Max(size.y, size.z)) / 2; } }
    }

    /// <summary>
    /// This stub's Rigidbody has no members and no simulation, whereas Unity's Rigidbody moves its
    /// object under physics.
    /// </summary>
    public sealed class Rigidbody : Component
    {
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        /// <summary>
        /// This stub always gives the collider's transform, whereas Unity's RaycastHit.transform
        /// gives the transform of the attached Rigidbody when there is one.
        /// </summary>
        public Transform transform { get { return collider.transform; } }
    }

    public static class Physics
    {
        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance)
        {
            return CapsuleCastAll(origin, origin, radius, direction, maxDistance);
        }

        // Every enabled collider on an active object that the capsule p1-p2 touches on its way.
        public static RaycastHit[] CapsuleCastAll(Vector3 point1, Vector3 point2, float radius, Vector3 direction, float maxDistance)
        {
            Vector3 u = point2 - point1;
            Vector3 v = direction.normalized * maxDistance;
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (GameObject go in Loop.objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Collider c in go.GetComponents<Collider>())
                {
                    Vector3 p = go.transform.TransformPoint(c.center);
                    if (c.enabled && DistanceToSweep(p, point1, u, v) <= radius + c.Radius)
                    {
                        hits.Add(new RaycastHit { collider = c });
                    }
                }
            }
            return hits.ToArray();
        }

        // Distance from p to the parallelogram a + s*u + t*v (s, t in 0..1).
        static float DistanceToSweep(Vector3 p, Vector3 a, Vector3 u, Vector3 v)
        {
            Vector3 d = p - a;
            float uu = Vector3.Dot(u, u), uv = Vector3.Dot(u, v), vv = Vector3.Dot(v, v);
            float det = uu * vv - uv * uv;
            if (det > 1e-6f)
            {
                float du = Vector3.Dot(d, u), dv = Vector3.Dot(d, v);
                float s = (du * vv - dv * uv) / det, t = (dv * uu - du * uv) / det;
                if (s >= 0 && s <= 1 && t >= 0 && t <= 1)
                {
                    return (p - (a + u * s + v * t)).magnitude;
                }
            }
            return Math.Min(Math.Min(ToSegment(p, a, u), ToSegment(p, a + v, u)), Math.Min(ToSegment(p, a, v), ToSegment(p, a + u, v)));
        }

        static float ToSegment(Vector3 p, Vector3 a, Vector3 u)
        {
            float uu = Vector3.Dot(u, u);
            float t = uu < 1e-9f ? 0 : Mathf.Clamp01(Vector3.Dot(p - a, u) / uu);
            return (p - (a + u * t)).magnitude;
        }
    }
}
