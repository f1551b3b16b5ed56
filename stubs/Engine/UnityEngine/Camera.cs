// Stand-in for UnityEngine's Camera: the main camera and a perspective projection from its transform.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Camera.main falls back to any enabled camera here, where Unity returns null when no enabled
    /// camera is tagged MainCamera; the projection ignores clip planes and orthographic mode.
    /// </summary>
    public sealed class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        // The enabled camera on an active object tagged MainCamera, else the first enabled camera.
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (GameObject go in Loop.objects.ToArray())
                {
                    if (go.destroyed || !go.activeInHierarchy)
                    {
                        continue;
                    }
                    foreach (Camera c in go.GetComponents<Camera>())
                    {
                        if (c.enabled && go.tag == "MainCamera")
                        {
                            return c;
                        }
                        if (c.enabled && first == null)
                        {
                            first = c;
                        }
                    }
                }
                return first;
            }
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float tan = (float)Math.Tan(fieldOfView * Math.PI / 360.0);
            float aspect = (float)Screen.width / Screen.height;
            return new Vector3(0.5f + local.x / (local.z * tan * aspect) / 2, 0.5f + local.y / (local.z * tan) / 2, local.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }
    }
}
