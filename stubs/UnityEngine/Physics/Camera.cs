/*
 * Stand-in for Unity's Camera: the projection between the world and the screen (Screen.width by
 * Screen.height pixels, (0, 0) at the bottom left), orthographic or perspective, from the camera's
 * transform. The camera looks along its local +z with its local +y up; a screen point's z is the
 * distance in front of the camera along the view. Nothing is drawn.
 */
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        internal const float nearClipPlane = 0.3f;

        // The vertical field of view in degrees, for a perspective camera.
        public float fieldOfView = 60f;

        public bool orthographic;

        // Half the height of the view in world units, for an orthographic camera.
        public float orthographicSize = 5f;

        // The first enabled camera on an active object tagged "MainCamera", or null.
        public static Camera main
        {
            get
            {
                foreach (Camera camera in Engine.Live<Camera>(-1))
                {
                    if (camera.enabledField && camera.CompareTag("MainCamera"))
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        internal float aspect
        {
            get { return (float)Screen.width / Screen.height; }
        }

        // Half the height of the view at distance 1 in front of a perspective camera.
        private float halfHeightAtOne
        {
            get { return (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f); }
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Rotate(Quaternion.Inverse(transform.rotation), position - transform.position);
            float halfHeight = orthographic ? orthographicSize : halfHeightAtOne * local.z;
            float halfWidth = halfHeight * aspect;
            return new Vector3(
                (local.x / halfWidth + 1f) / 2f * Screen.width,
                (local.y / halfHeight + 1f) / 2f * Screen.height,
                local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float depth = position.z;
            float halfHeight = orthographic ? orthographicSize : halfHeightAtOne * depth;
            float halfWidth = halfHeight * aspect;
            Vector3 local = new Vector3(
                (position.x / Screen.width * 2f - 1f) * halfWidth,
                (position.y / Screen.height * 2f - 1f) * halfHeight,
                depth);
            return transform.position + Quaternion.Rotate(transform.rotation, local);
        }

        // Perspective: from the camera through the screen point. Orthographic: from the screen
        // point on the near plane, straight along the view.
        public Ray ScreenPointToRay(Vector3 position)
        {
            if (orthographic)
            {
                Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
                return new Ray(origin, Quaternion.Rotate(transform.rotation, Vector3.forward));
            }
            Vector3 through = ScreenToWorldPoint(new Vector3(position.x, position.y, 1f));
            return new Ray(transform.position, through - transform.position);
        }
    }
}
