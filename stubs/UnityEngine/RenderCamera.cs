// Stand-in for the Unity engine: Camera (orthographic view maths from its transform, orthographicSize and the screen; draws nothing).
namespace UnityEngine
{
    public class Camera : Behaviour
    {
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
