/*
 * Stand-ins for Unity's Collider, BoxCollider, RaycastHit and Physics: rays and spheres tested
 * against the boxes of the active scene objects. A box is its center and size in local space,
 * placed by its transform (position, rotation and scale), so it may be turned any way.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;

        public Vector3 size = Vector3.one;

        // Where the box is: its centre in the world, its rotation, and its half extents in world
        // units along its own axes.
        internal void Frame(out Vector3 worldCentre, out Quaternion rotation, out Vector3 halfExtents)
        {
            Vector3 scale = transform.lossyScale;
            worldCentre = transform.TransformPoint(center);
            rotation = transform.rotation;
            halfExtents = new Vector3(
                Math.Abs(scale.x * size.x) / 2f,
                Math.Abs(scale.y * size.y) / 2f,
                Math.Abs(scale.z * size.z) / 2f);
        }
    }

    public struct RaycastHit
    {
        internal float hitDistance;
        internal Collider collider;

        public float distance
        {
            get { return hitDistance; }
        }

        public Transform transform
        {
            get { return ReferenceEquals(collider, null) ? null : collider.transform; }
        }
    }

    public static class Physics
    {
        private const float tolerance = 1e-4f;

        // The nearest box the ray meets within maxDistance. A ray that starts inside a box does not
        // meet it.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = Hits(ray.origin, ray.direction, maxDistance, layerMask);
            hitInfo = default(RaycastHit);
            if (hits.Count == 0)
            {
                return false;
            }
            hitInfo = hits[0];
            return true;
        }

        // Fills results with the boxes the ray meets within maxDistance, nearest first and as many
        // as it holds, and returns how many it filled.
        public static int RaycastNonAlloc(Vector3 origin, Vector3 direction, RaycastHit[] results, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = Hits(origin, direction.normalized, maxDistance, layerMask);
            int count = Math.Min(hits.Count, results.Length);
            for (int i = 0; i < count; i++)
            {
                results[i] = hits[i];
            }
            return count;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            List<Collider> found = new List<Collider>();
            foreach (BoxCollider box in Engine.Live<BoxCollider>(layerMask))
            {
                Vector3 centre;
                Quaternion rotation;
                Vector3 half;
                box.Frame(out centre, out rotation, out half);
                Vector3 p = Quaternion.Rotate(Quaternion.Inverse(rotation), position - centre);
                Vector3 closest = new Vector3(
                    Mathf.Clamp(p.x, -half.x, half.x),
                    Mathf.Clamp(p.y, -half.y, half.y),
                    Mathf.Clamp(p.z, -half.z, half.z));
                if ((p - closest).magnitude <= radius + tolerance)
                {
                    found.Add(box);
                }
            }
            return found.ToArray();
        }

        // Every box the ray (direction of length 1) meets within maxDistance, nearest first.
        private static List<RaycastHit> Hits(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            if (direction.sqrMagnitude == 0)
            {
                return hits;
            }
            foreach (BoxCollider box in Engine.Live<BoxCollider>(layerMask))
            {
                float distance;
                if (RayMeetsBox(box, origin, direction, out distance) && distance <= maxDistance)
                {
                    RaycastHit hit = new RaycastHit();
                    hit.hitDistance = distance;
                    hit.collider = box;
                    hits.Add(hit);
                }
            }
            hits.Sort((a, b) => a.hitDistance.CompareTo(b.hitDistance));
            return hits;
        }

        // Slab test in the box's own axes: the ray's parameter where it is inside all three slabs.
        private static bool RayMeetsBox(BoxCollider box, Vector3 origin, Vector3 direction, out float distance)
        {
            distance = 0;
            Vector3 centre;
            Quaternion rotation;
            Vector3 half;
            box.Frame(out centre, out rotation, out half);
            Quaternion toBox = Quaternion.Inverse(rotation);
            Vector3 o = Quaternion.Rotate(toBox, origin - centre);
            Vector3 d = Quaternion.Rotate(toBox, direction);
            float[] os = { o.x, o.y, o.z };
            float[] ds = { d.x, d.y, d.z };
            float[] hs = { half.x, half.y, half.z };
            double enter = double.NegativeInfinity;
            double exit = double.PositiveInfinity;
            for (int axis = 0; axis < 3; axis++)
            {
                if (Math.Abs(ds[axis]) < 1e-12)
                {
                    if (Math.Abs(os[axis]) > hs[axis] + tolerance)
                    {
                        return false;
                    }
                    continue;
                }
                double t1 = (-hs[axis] - os[axis]) / (double)ds[axis];
                double t2 = (hs[axis] - os[axis]) / (double)ds[axis];
                enter = Math.Max(enter, Math.Min(t1, t2));
                exit = Math.Min(exit, Math.Max(t1, t2));
            }
            if (exit < enter || enter < 0)
            {
                return false;
            }
            distance = (float)enter;
            return true;
        }

    }
}
