/*
 * Stand-in for Unity's Physics2D: point and circle queries over the 2D colliders of the active
 * scene objects, and the fixed step that moves the Rigidbody2Ds and sends OnTriggerEnter2D and
 * OnTriggerExit2D when trigger colliders start or stop overlapping others. Shapes that touch
 * count as overlapping (within a tolerance of 1e-4), so a point on an edge is inside.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Physics2D
    {
        private const double tolerance = 1e-4;

        // The trigger pairs that overlapped at the last fixed step, in the order they began.
        private static List<Pair> touching = new List<Pair>();

        private struct Found
        {
            internal Collider2D collider;
            internal Shape2D shape;

            internal Found(Collider2D collider, Shape2D shape)
            {
                this.collider = collider;
                this.shape = shape;
            }
        }

        // Two colliders, either way round.
        private struct Pair : IEquatable<Pair>
        {
            internal Collider2D a;
            internal Collider2D b;

            internal Pair(Collider2D a, Collider2D b)
            {
                this.a = a;
                this.b = b;
            }

            public bool Equals(Pair other)
            {
                return (ReferenceEquals(a, other.a) && ReferenceEquals(b, other.b))
                    || (ReferenceEquals(a, other.b) && ReferenceEquals(b, other.a));
            }

            public override bool Equals(object other)
            {
                return other is Pair && Equals((Pair)other);
            }

            public override int GetHashCode()
            {
                return RuntimeHelpers.GetHashCode(a) ^ RuntimeHelpers.GetHashCode(b);
            }
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
        {
            List<Collider2D> hits = new List<Collider2D>();
            Shape2D circle = Shape2D.Circle(point, radius);
            foreach (Found found in Colliders(layerMask))
            {
                if (Overlap(circle, found.shape))
                {
                    hits.Add(found.collider);
                }
            }
            return hits.ToArray();
        }

        public static Collider2D OverlapPoint(Vector2 point, int layerMask)
        {
            return OverlapPoint(point, layerMask, float.NegativeInfinity);
        }

        // The first collider under the point whose depth (its transform's z) is minDepth or more.
        public static Collider2D OverlapPoint(Vector2 point, int layerMask, float minDepth)
        {
            foreach (Found found in Colliders(layerMask))
            {
                if (found.collider.depth >= minDepth && Contains(found.shape, point))
                {
                    return found.collider;
                }
            }
            return null;
        }

        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask)
        {
            List<Collider2D> hits = new List<Collider2D>();
            foreach (Found found in Colliders(layerMask))
            {
                if (Contains(found.shape, point))
                {
                    hits.Add(found.collider);
                }
            }
            return hits.ToArray();
        }

        // Fills results with the colliders under the point, as many as it holds, and returns how
        // many it filled.
        public static int OverlapPointNonAlloc(Vector2 point, Collider2D[] results, int layerMask)
        {
            int count = 0;
            foreach (Found found in Colliders(layerMask))
            {
                if (count >= results.Length)
                {
                    break;
                }
                if (Contains(found.shape, point))
                {
                    results[count] = found.collider;
                    count++;
                }
            }
            return count;
        }

        // Called by the frame loop once per fixed step: moves the bodies, then sends the trigger
        // messages for the pairs that began or ended overlapping since the last step.
        internal static void FixedStep()
        {
            foreach (Rigidbody2D body in Engine.Live<Rigidbody2D>(-1))
            {
                body.Move(Engine.fixedDeltaTime);
            }

            List<Found> all = Colliders(-1);
            List<Pair> now = new List<Pair>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider2D a = all[i].collider;
                    Collider2D b = all[j].collider;
                    if (!a.isTrigger && !b.isTrigger)
                    {
                        continue;
                    }
                    if (ReferenceEquals(a.gameObject, b.gameObject) || SameBody(a, b))
                    {
                        continue;
                    }
                    if (Overlap(all[i].shape, all[j].shape))
                    {
                        now.Add(new Pair(a, b));
                    }
                }
            }

            HashSet<Pair> before = new HashSet<Pair>(touching);
            HashSet<Pair> after = new HashSet<Pair>(now);
            List<Pair> ended = touching.FindAll(p => !after.Contains(p));
            List<Pair> begun = now.FindAll(p => !before.Contains(p));
            List<Pair> kept = touching.FindAll(p => after.Contains(p));
            kept.AddRange(begun);
            touching = kept;

            foreach (Pair pair in ended)
            {
                Notify("OnTriggerExit2D", pair);
            }
            foreach (Pair pair in begun)
            {
                Notify("OnTriggerEnter2D", pair);
            }
        }

        // Colliders of one Rigidbody2D (on their object or above it) never meet each other.
        private static bool SameBody(Collider2D a, Collider2D b)
        {
            Rigidbody2D body = Body(a.transform);
            return body != null && ReferenceEquals(body, Body(b.transform));
        }

        private static Rigidbody2D Body(Transform t)
        {
            for (; t != null; t = t.parent)
            {
                Rigidbody2D body = t.gameObject.GetComponent<Rigidbody2D>();
                if (body != null)
                {
                    return body;
                }
            }
            return null;
        }

        // Each script on either side hears of the other side's collider.
        private static void Notify(string message, Pair pair)
        {
            SendToScripts(pair.a.gameObject, message, pair.b);
            SendToScripts(pair.b.gameObject, message, pair.a);
        }

        private static void SendToScripts(GameObject go, string message, Collider2D other)
        {
            if (ReferenceEquals(go, null))
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour script = c as MonoBehaviour;
                if (!ReferenceEquals(script, null) && !script.destroyed)
                {
                    Engine.Send(script, message, other);
                }
            }
        }

        // The enabled colliders of the active scene objects on the layers in the mask, with their
        // world shapes.
        private static List<Found> Colliders(int layerMask)
        {
            List<Found> found = new List<Found>();
            foreach (Collider2D collider in Engine.Live<Collider2D>(layerMask))
            {
                Shape2D shape = collider.enabledField ? collider.WorldShape() : null;
                if (shape != null)
                {
                    found.Add(new Found(collider, shape));
                }
            }
            return found;
        }

        internal static bool Contains(Shape2D shape, Vector2 point)
        {
            if (point.x < shape.min.x - tolerance || point.x > shape.max.x + tolerance
                || point.y < shape.min.y - tolerance || point.y > shape.max.y + tolerance)
            {
                return false;
            }
            if (shape.IsCircle)
            {
                return Distance(point, shape.centre) <= shape.radius + tolerance;
            }
            return InPolygon(point, shape.points, tolerance);
        }

        internal static bool Overlap(Shape2D s, Shape2D t)
        {
            if (s.max.x + tolerance < t.min.x || t.max.x + tolerance < s.min.x
                || s.max.y + tolerance < t.min.y || t.max.y + tolerance < s.min.y)
            {
                return false;
            }
            if (s.IsCircle && t.IsCircle)
            {
                return Distance(s.centre, t.centre) <= s.radius + t.radius + tolerance;
            }
            if (s.IsCircle)
            {
                return InPolygon(s.centre, t.points, s.radius + tolerance);
            }
            if (t.IsCircle)
            {
                return InPolygon(t.centre, s.points, t.radius + tolerance);
            }
            return PolygonsOverlap(s.points, t.points);
        }

        // Two polygons overlap when an edge of one meets an edge of the other, or else when one
        // lies wholly inside the other.
        private static bool PolygonsOverlap(Vector2[] p, Vector2[] q)
        {
            for (int i = 0; i < p.Length; i++)
            {
                Vector2 a = p[i];
                Vector2 b = p[(i + 1) % p.Length];
                for (int j = 0; j < q.Length; j++)
                {
                    if (SegmentDistance(a, b, q[j], q[(j + 1) % q.Length]) <= tolerance)
                    {
                        return true;
                    }
                }
            }
            return InPolygon(p[0], q, tolerance) || InPolygon(q[0], p, tolerance);
        }

        // True when the point is inside the polygon (even-odd rule, so any simple polygon either
        // way round) or within margin of one of its edges.
        private static bool InPolygon(Vector2 point, Vector2[] polygon, double margin)
        {
            int n = polygon.Length;
            bool inside = false;
            for (int i = 0, j = n - 1; i < n; j = i++)
            {
                Vector2 a = polygon[i];
                Vector2 b = polygon[j];
                if (PointSegmentDistance(point, a, b) <= margin)
                {
                    return true;
                }
                if ((a.y > point.y) != (b.y > point.y))
                {
                    double crossX = a.x + (double)(b.x - a.x) * (point.y - a.y) / (b.y - a.y);
                    if (point.x < crossX)
                    {
                        inside = !inside;
                    }
                }
            }
            return n >= 3 && inside;
        }

        private static double Distance(Vector2 a, Vector2 b)
        {
            double dx = a.x - b.x;
            double dy = a.y - b.y;
            return Math.Sqrt(dx * dx + dy * dy);
        }

        private static double PointSegmentDistance(Vector2 p, Vector2 a, Vector2 b)
        {
            double abx = b.x - a.x;
            double aby = b.y - a.y;
            double lengthSq = abx * abx + aby * aby;
            double t = lengthSq == 0 ? 0 : ((p.x - a.x) * abx + (p.y - a.y) * aby) / lengthSq;
            t = Math.Max(0, Math.Min(1, t));
            double dx = p.x - (a.x + t * abx);
            double dy = p.y - (a.y + t * aby);
            return Math.Sqrt(dx * dx + dy * dy);
        }

        // Distance between segments ab and cd: 0 when they cross, else the nearest endpoint
        // to the other segment.
        private static double SegmentDistance(Vector2 a, Vector2 b, Vector2 c, Vector2 d)
        {
            double d1 = Cross(c, d, a);
            double d2 = Cross(c, d, b);
            double d3 = Cross(a, b, c);
            double d4 = Cross(a, b, d);
            if (((d1 > 0 && d2 < 0) || (d1 < 0 && d2 > 0)) && ((d3 > 0 && d4 < 0) || (d3 < 0 && d4 > 0)))
            {
                return 0;
            }
            return Math.Min(Math.Min(PointSegmentDistance(a, c, d), PointSegmentDistance(b, c, d)),
                Math.Min(PointSegmentDistance(c, a, b), PointSegmentDistance(d, a, b)));
        }

        // Twice the signed area of the triangle o, p, q: its sign says which side of op q is on.
        private static double Cross(Vector2 o, Vector2 p, Vector2 q)
        {
            return (double)(p.x - o.x) * (q.y - o.y) - (double)(p.y - o.y) * (q.x - o.x);
        }
    }
}
