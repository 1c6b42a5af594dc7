// Stand-in for the Unity engine: Camera (orthographic 2D cameras: screen <-> world points) and Screen.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        float m_OrthographicSize = 5f;

        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
        public float aspect { get { return Screen.height == 0 ? 1f : (float)Screen.width / Screen.height; } }

        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.s_Objects)
                {
                    if (go.tag != "MainCamera" || go.m_Destroyed || !go.activeInHierarchy) continue;
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }

        /// <summary>
        /// Always maps as an orthographic camera and ignores rotation and viewport rect; Unity
        /// applies the camera's real projection, rotation and rect.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 p = transform.position;
            float h = m_OrthographicSize, w = h * aspect;
            return new Vector3(p.x + (position.x / Screen.width * 2f - 1f) * w,
                               p.y + (position.y / Screen.height * 2f - 1f) * h,
                               p.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = transform.position;
            float h = m_OrthographicSize, w = h * aspect;
            return new Vector3(((position.x - p.x) / w + 1f) / 2f * Screen.width,
                               ((position.y - p.y) / h + 1f) / 2f * Screen.height,
                               position.z - p.z);
        }

        bool Shows(Vector3 world)
        {
            Vector3 s = WorldToScreenPoint(world);
            return s.x >= 0 && s.x <= Screen.width && s.y >= 0 && s.y <= Screen.height;
        }

        // The camera whose view holds the object: the main camera when it does (or when none does),
        // else another active camera that does.
        internal static Camera Showing(GameObject target)
        {
            Camera m = main;
            Vector3 pos = target.transform.position;
            if (m != null && m.Shows(pos)) return m;
            foreach (GameObject go in Engine.s_Objects)
            {
                if (go.m_Destroyed || !go.activeInHierarchy) continue;
                Camera c = go.GetComponent<Camera>();
                if (c != null && c != m && c.enabled && c.Shows(pos)) return c;
            }
            return m;
        }
    }

    public static class Screen
    {
        public static int width { get { return Engine.ScreenWidth; } }
        public static int height { get { return Engine.ScreenHeight; } }
        /// <summary>
        /// Only stores the value here; in Unity setting it changes when the device screen dims.
        /// </summary>
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }
}
