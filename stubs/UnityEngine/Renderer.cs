// Stand-in for Unity's UnityEngine.Renderer: draws nothing; material is this renderer's own Material, made on first use.
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material ownMaterial;

        public bool enabled { get; set; } = true;

        public Material material
        {
            get
            {
                if (ownMaterial == null)
                {
                    ownMaterial = new Material();
                }
                return ownMaterial;
            }
        }

        public Material[] materials
        {
            get { return new[] { material }; }
        }

        /// <summary>A copied renderer gets a copy of the material, as Unity's material property gives.</summary>
        internal override Component Copy(GameObject owner)
        {
            Renderer copy = (Renderer)base.Copy(owner);
            copy.ownMaterial = ownMaterial == null ? null : (Material)Instantiate(ownMaterial);
            return copy;
        }
    }
}
