// Stand-in for the Unity engine: GL (immediate drawing, which draws nothing here) and Graphics.CopyTexture.
namespace UnityEngine
{
    public static class GL
    {
        public const int LINES = 1;
        public const int QUADS = 7;

        public static void PushMatrix()
        {
        }

        public static void PopMatrix()
        {
        }

        public static void LoadPixelMatrix()
        {
        }

        public static void Begin(int mode)
        {
        }

        public static void End()
        {
        }

        public static void Color(Color c)
        {
        }

        public static void Vertex3(float x, float y, float z)
        {
        }
    }

    public static class Graphics
    {
        // Copies the pixels of a texture into one of the same size.
        public static void CopyTexture(Texture src, Texture dst)
        {
            if (src.width != dst.width || src.height != dst.height)
            {
                Debug.LogError("Graphics.CopyTexture called with mismatching texture sizes");
                return;
            }
            System.Array.Copy(src.m_Pixels, dst.m_Pixels, src.m_Pixels.Length);
        }
    }
}
