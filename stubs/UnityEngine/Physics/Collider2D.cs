/*
 * Stand-ins for Unity's Collider2D, PolygonCollider2D, CircleCollider2D and BoxCollider2D: 2D
 * shapes given in the local space of their GameObject and placed in the world by its transform,
 * for the queries and the trigger messages of Physics2D. The host sets the shapes (points, radius,
 * size, offset) and isTrigger as Unity's scenes and prefabs would. Shape2D (the stand-in's own)
 * is a collider's shape as placed in the world, which Physics2D tests.
 */
using System;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;

        public Vector2 offset;

        // The collider's shape in world space, in the xy plane (z is dropped), or null when it
        // has none.
        internal virtual Shape2D WorldShape()
        {
            return null;
        }

        // Depth for Physics2D's depth filters: the z of the collider's transform.
        internal float depth
        {
            get { return transform.position.z; }
        }

        internal Vector2 ToWorld(Vector2 local)
        {
            return transform.TransformPoint(local + offset);
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        // Vertices of a simple polygon in local space, in order around it (either way round).
        public Vector2[] points = new Vector2[0];

        internal override Shape2D WorldShape()
        {
            if (points == null || points.Length == 0)
            {
                return null;
            }
            Vector2[] world = new Vector2[points.Length];
            for (int i = 0; i < points.Length; i++)
            {
                world[i] = ToWorld(points[i]);
            }
            return Shape2D.Polygon(world);
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        // The centre is the offset placed by the transform; the radius grows with the larger of
        // the transform's x and y scale.
        internal override Shape2D WorldShape()
        {
            Vector3 scale = transform.lossyScale;
            float factor = Math.Max(Math.Abs(scale.x), Math.Abs(scale.y));
            return Shape2D.Circle(ToWorld(Vector2.zero), Math.Abs(radius) * factor);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);

        // A box is the polygon of its four corners.
        internal override Shape2D WorldShape()
        {
            float hx = size.x / 2f;
            float hy = size.y / 2f;
            Vector2[] world = new Vector2[]
            {
                ToWorld(new Vector2(-hx, -hy)),
                ToWorld(new Vector2(hx, -hy)),
                ToWorld(new Vector2(hx, hy)),
                ToWorld(new Vector2(-hx, hy))
            };
            return Shape2D.Polygon(world);
        }
    }

    /// <summary>
    /// A collider's shape in world space: a polygon (points) or a circle (centre and radius), with
    /// its bounding box.
    /// </summary>
    internal sealed class Shape2D
    {
        internal Vector2[] points;
        internal Vector2 centre;
        internal float radius;
        internal Vector2 min;
        internal Vector2 max;

        internal bool IsCircle
        {
            get { return points == null; }
        }

        internal static Shape2D Polygon(Vector2[] points)
        {
            Shape2D shape = new Shape2D();
            shape.points = points;
            shape.min = points[0];
            shape.max = points[0];
            foreach (Vector2 p in points)
            {
                shape.min = new Vector2(Math.Min(shape.min.x, p.x), Math.Min(shape.min.y, p.y));
                shape.max = new Vector2(Math.Max(shape.max.x, p.x), Math.Max(shape.max.y, p.y));
            }
            return shape;
        }

        internal static Shape2D Circle(Vector2 centre, float radius)
        {
            Shape2D shape = new Shape2D();
            shape.centre = centre;
            shape.radius = radius;
            shape.min = new Vector2(centre.x - radius, centre.y - radius);
            shape.max = new Vector2(centre.x + radius, centre.y + radius);
            return shape;
        }
    }
}
