// Stand-in for Unity's UnityEngine.Camera: draws nothing; Camera.main is the first active camera, made when there is none.
// It is a perspective camera looking along its +z, with Unity's default 60 degree field of view.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        const double fieldOfView = 60.0;

        public float near { get; set; } = 0.3f;

        public static Camera main
        {
            get
            {
                Object[] cameras = Object.Find(typeof(Camera));
                return cameras.Length > 0 ? (Camera)cameras[0] : new GameObject("Main Camera").AddComponent<Camera>();
            }
        }

        /// <summary>x and y from 0 to 1 across the screen (from the bottom left), z the distance in front of the camera.</summary>
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float halfHeight = position.z * (float)Math.Tan(fieldOfView * Math.PI / 360.0);
            float halfWidth = halfHeight * Screen.width / Screen.height;
            Vector3 local = new Vector3((position.x * 2f - 1f) * halfWidth, (position.y * 2f - 1f) * halfHeight, position.z);
            return transform.position + Quaternion.Rotate(transform.rotation, local);
        }
    }
}
