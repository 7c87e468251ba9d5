// Stand-in for Unity's UnityEngine.Color: red, green, blue and alpha from 0 to 1.
namespace UnityEngine
{
    /// <summary>
    /// Red, green, blue and alpha as floats; the three-argument constructor sets alpha to 1, and *
    /// multiplies each channel.
    /// </summary>
    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public Color(float r, float g, float b) : this(r, g, b, 1f)
        {
        }

        public static Color operator *(Color a, Color b)
        {
            return new Color(a.r * b.r, a.g * b.g, a.b * b.b, a.a * b.a);
        }

        public static Color white
        {
            get { return new Color(1f, 1f, 1f); }
        }

        public static Color black
        {
            get { return new Color(0f, 0f, 0f); }
        }

        public static Color gray
        {
            get { return new Color(0.5f, 0.5f, 0.5f); }
        }

        public static Color grey
        {
            get { return new Color(0.5f, 0.5f, 0.5f); }
        }
    }
}
