/*
 * Draws a 20-point cubic Bezier in a LineRenderer from three scene objects, recomputing it every
 * frame, in edit mode too. Start and target give the end points, and the direction and distance to
 * next shape the two control points.
 */
using FairyGUI;
using UnityEngine;


[ExecuteInEditMode]
public class TestLine : MonoBehaviour
{
    public GameObject start;
    public GameObject target;
    public GameObject next;
    public LineRenderer lr;
    
    Bezier bz = new Bezier();

    void Start()
    {
        // Matches the 20 samples written in Update.
        lr.positionCount = 20;
        bz.p0 = start.transform.position;
    }

    void Update()
    {


        bz.p0 = start.transform.position;

        bz.p3 = target.transform.position;


        var v1 = (next.transform.position - start.transform.position).normalized;
        var v2 = (target.transform.position - start.transform.position).normalized;
        float angle = Vector3.Angle(v1, v2);
        Debug.LogFormat("{0} {1} {2} {3} {4}", angle, Vector3.Cross(v1, v2), Vector3.Dot(v1, v2), 360 - angle, v2);
        // Vector3.Angle is unsigned (0 to 180), so the z of the cross product gives its sign in
        // the XY plane; the signed angle only reaches the log line.
        if (Vector3.Cross(v1, v2).z < 0)
        {
            angle = -angle;
        }

        float dist1 = Vector3.Distance(next.transform.position, start.transform.position);
        float dist2 = Vector3.Distance(target.transform.position, start.transform.position);

        int sign = v2.x + v2.y > 0 ? 1 : -1;

        // If next lies straight toward target with dist2 = 10, dot is 1, cross z is 0 and sign is
        // 1, giving p1 = (10,0,0) in world coordinates, not offset from p0.
        bz.p1 = new Vector3(Vector3.Dot(v1, v2) * dist2 * sign, Vector3.Cross(v1, v2).z * -dist2 * sign, 0);
        // Both coordinates take the same clamped ratio: dist1 = 30 and dist2 = 10 give p2 =
        // (2,2,0).
        bz.p2 = new Vector3(Mathf.Clamp((dist1 - dist2) / dist2, -5, 5), Mathf.Clamp((dist1 - dist2) / dist2, -5, 5), 0);

        for (int i = 0; i < 20; i++)
        {
            // i/19f runs t from 0 to 1 inclusive, so the ends lie exactly on p0 and p3.
            lr.SetPosition(i, bz.GetPointAtTime(i / 19f));
        }


    }
}
