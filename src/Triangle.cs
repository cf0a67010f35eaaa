/*
 * Models one cell of a triangular grid, holding its integer coordinates, its kind from
 * TRIANGLETYPES and a direction of 1 or -1. The constructor derives the direction from the parity
 * of the coordinates, so cells whose coordinate sums differ by one alternate direction.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class Triangle
{
    public Triangle.TRIANGLETYPES triangleType;
    public static int NUMBER_OF_TRIANGLE_TYPES = 32;

    /// <summary>
    /// Returns 1 when i + j is even and -1 otherwise. For (2, 3) the sum 5 is odd, giving -1. For
    /// (-1, 0) the remainder is -1, not 0, so negative odd sums also give -1.
    /// </summary>
    private int getTriangleDirection(int i, int j)
    {
        if (((i + j) % 2) == 0)
        {
            return 1;
        }
        else
        {
            return -1;
        }
    }

    public int triangleDirection;

    public Triangle(int x, int y, TRIANGLETYPES type)
    {
        this.x = x;
        this.y = y;
        // Computed only here, so setting x or y later leaves triangleDirection unchanged.
        triangleDirection = getTriangleDirection(x, y);
        this.triangleType = type;
    }

    public int x { get; set; }

    public int y { get; set; }

    public enum TRIANGLETYPES
    {
        None,
        Normal,
        StickyLeft,
        StickyRight,
        StickyBottom,
        Sticky2Left,
        Sticky2Right,
        Sticky2Bottom,
        Sticky3,
        Fixed,
        FixedStickyLeft,
        FixedStickyRight,
        FixedStickyBottom,
        FixedSticky2Left,
        FixedSticky2Right,
        FixedSticky2Bottom,
        FixedSticky3,
        MerryGoTop,
        MerryGoLeft,
        MerryGoRight,
        GridTouch,
        MerryGoLeftStickyBottom,
        MerryGoRightStickyBottom,
        MerryGoTopStickyBottom,
        WarpTriangle,
        Mirror,
        MoveBomb1,
        MoveBomb2,
        MoveBomb3,
        MoveBomb4,
    };


    public enum TriangleBaseType
    {
        Normal,
        Attached,
        Fixed,
        Merry,
        Warp
    }

    [Serializable]
    public struct Point
    {
        public int x;
        public int y;
    }
    public List<Point> warpPoints;
}
