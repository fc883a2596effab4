using UnityEngine;

/// <summary>
/// A six-axis chart (the certificate's stat and technique charts): each value 0..1 places a
/// corner on its axis, 60 degrees apart, at value * size from the centre. The view keeps its
/// colour, size and values on its own GameObject; it draws nothing.
/// </summary>
public class StarofDavid : MonoBehaviour
{
    public Color32 color;
    public float size;
    public float[] values = new float[6];

    public static StarofDavid NewView(Color32 color, float size)
    {
        var s = new GameObject("StarofDavid").AddComponent<StarofDavid>();
        s.color = color;
        s.size = size;
        return s;
    }

    public void UpdateData(float[] data)
    {
        for (int i = 0; i < 6; i++)
        {
            values[i] = data != null && i < data.Length ? Mathf.Clamp01(data[i]) : 0f;
        }
    }
}
