// Stand-in for Unity's UnityEngine.Material: keeps the texture, offset and colours set on it.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Texture mainTexture { get; set; }
        public Vector2 mainTextureOffset { get; set; }

        public void SetColor(string propertyName, Color color)
        {
            colors[propertyName] = color;
        }

        /// <summary>Every material here has the default shader's properties.</summary>
        public bool HasProperty(string propertyName)
        {
            return true;
        }
    }
}
