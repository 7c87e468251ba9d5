// Stand-in for Unity's UnityEngine.Rect: a screen rectangle (x, y from the top left) with Contains for hit tests.
namespace UnityEngine
{
    public struct Rect
    {
        public Rect(float left, float top, float width, float height)
        {
            x = left;
            y = top;
            this.width = width;
            this.height = height;
        }

        public float x { get; set; }
        public float y { get; set; }
        public float width { get; set; }
        public float height { get; set; }

        public float xMin
        {
            get { return x; }
        }

        public float yMin
        {
            get { return y; }
        }

        /// <summary>As Unity: the left and top edges are inside, the right and bottom edges are not.</summary>
        public bool Contains(Vector2 point)
        {
            return point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;
        }
    }
}
