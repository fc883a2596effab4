// Stand-in for the Unity engine: Camera (orthographic view maths from its transform, orthographicSize and the screen; draws nothing).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        static readonly List<Camera> s_All = new List<Camera>();

        public Camera()
        {
            s_All.Add(this);
        }

        public float orthographicSize { get; set; } = 5f;

        public bool orthographic { get; set; } = true;

        public RenderTexture targetTexture { get; set; }

        public int pixelWidth
        {
            get { return targetTexture != null ? targetTexture.width : Screen.width; }
        }

        public int pixelHeight
        {
            get { return targetTexture != null ? targetTexture.height : Screen.height; }
        }

        // The first enabled camera tagged MainCamera on an active object in the scene.
        public static Camera main
        {
            get
            {
                s_All.RemoveAll(c => c == null);
                return s_All.Find(c => c.m_GameObject != null && !c.m_GameObject.m_Asset && c.enabled && c.gameObject.activeInHierarchy && c.gameObject.CompareTag("MainCamera"));
            }
        }

        // Draws nothing: the target texture keeps what it holds.
        public void Render()
        {
        }

        // Viewport (0..1 across the view, z = distance in front of the camera) from world space.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            float h = orthographicSize * 2f;
            float w = h * pixelWidth / pixelHeight;
            return new Vector3((position.x - c.x) / w + 0.5f, (position.y - c.y) / h + 0.5f, position.z - c.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            float h = orthographicSize * 2f;
            float w = h * pixelWidth / pixelHeight;
            return new Vector3(c.x + (position.x - 0.5f) * w, c.y + (position.y - 0.5f) * h, c.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z));
        }
    }
}
