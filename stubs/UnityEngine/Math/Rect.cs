/*
 * Stand-in for Unity's Rect: an axis-aligned rectangle given by its
 * corner (x, y) and its width and height.
 */
namespace UnityEngine
{
    public struct Rect
    {
        public Rect(float x, float y, float width, float height)
            : this()
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public float x { get; set; }

        public float y { get; set; }

        public float width { get; set; }

        public float height { get; set; }

        internal float xMin
        {
            get { return width < 0f ? x + width : x; }
        }

        internal float yMin
        {
            get { return height < 0f ? y + height : y; }
        }

        internal float xMax
        {
            get { return width < 0f ? x : x + width; }
        }

        internal float yMax
        {
            get { return height < 0f ? y : y + height; }
        }
    }
}
