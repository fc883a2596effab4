/*
 * Keeps one line renderer per integer index, each cloned from TempLine on first use. Callers name
 * a target with LinkTarget and optionally a start with SetLineBegin, and Update redraws every
 * linked line each frame from those stored records. SetLine(int) empties a line and drops both
 * records so it is no longer redrawn. When View is set, its position starts every redrawn line and
 * overrides any stored start. The two list overloads of SetLine draw paths directly, from world
 * points or grid keys.
 */
using System.Collections.Generic;
using UnityEngine;
using XiaWorld;

public class LineView : MonoBehaviour
{
    /// <summary>
    /// One end of a link: a fixed position, or, when Pos is the zero vector, the ID of a thing
    /// looked up each frame.
    /// </summary>
    private class LinkData
    {
        public Vector3 Pos;
        public int ThingID;
        private bool changed = false;
    }

    /// <summary>
    /// Renderers by index, filled lazily by GetLine.
    /// </summary>
    public Dictionary<int, LineRenderer> lines = new Dictionary<int, LineRenderer>();

    /// <summary>
    /// Optional start records by index; ThingID above 0 means start at that thing, otherwise Pos is
    /// used.
    /// </summary>
    private Dictionary<int, LinkData> lineBegin = new Dictionary<int, LinkData>();

    public GameObject TempLine;

    public NpcView View;
    /// <summary>
    /// Target records by index, read by Update each frame.
    /// </summary>
    private Dictionary<int, LinkData> links = new Dictionary<int, LinkData>();

    private void Start()
    {
    }

    private void Update()
    {
        foreach (var item in links)
        {
            List<Vector3> listpos;
            // A zero Pos marks a thing link, so a position target of exactly Vector3.zero falls to
            // the thing branch below.
            if (item.Value.Pos != Vector3.zero)
            {
                if (View != null)
                {
                    listpos = new List<Vector3>();
                    listpos.Add(item.Value.Pos);
                    SetLine(listpos, item.Key, View.Pos);
                }
                else
                {
                    LinkData data = null;
                    if (lineBegin.TryGetValue(item.Key, out data))
                    {
                        // If the start thing no longer exists, the line is not touched this frame
                        // and keeps its last points.
                        if (data.ThingID > 0)
                        {
                            var t = ThingMgr.Instance.FindThingByID(data.ThingID);
                            if (t != null)
                            {
                                listpos = new List<Vector3>();
                                listpos.Add(item.Value.Pos);
                                SetLine(listpos, item.Key, t.Pos);
                            }
                        }
                        else
                        {
                            listpos = new List<Vector3>();
                            listpos.Add(item.Value.Pos);
                            SetLine(listpos, item.Key, data.Pos);
                        }
                    }
                    else
                    {
                        // With no View and no start record the line gets a single point, the
                        // target.
                        listpos = new List<Vector3>();
                        listpos.Add(item.Value.Pos);
                        SetLine(listpos, item.Key);
                    }
                }
            }
            else
            {
                var t = ThingMgr.Instance.FindThingByID(item.Value.ThingID);
                // When the target thing is gone the line keeps whatever points it last had.
                if (t != null)
                {
                    if (View != null)
                    {
                        listpos = new List<Vector3>();
                        listpos.Add(t.ViewPos);
                        SetLine(listpos, item.Key, View.Pos);
                    }
                    else
                    {
                        LinkData data = null;
                        if (lineBegin.TryGetValue(item.Key, out data))
                        {
                            if (data.ThingID > 0)
                            {
                                var beginThing = ThingMgr.Instance.FindThingByID(data.ThingID);
                                if (beginThing != null)
                                {
                                    listpos = new List<Vector3>();
                                    listpos.Add(t.ViewPos);
                                    SetLine(listpos, item.Key, beginThing.Pos);
                                }
                            }
                            else
                            {
                                listpos = new List<Vector3>();
                                listpos.Add(t.ViewPos);
                                SetLine(listpos, item.Key, data.Pos);
                            }
                        }
                        else
                        {
                            listpos = new List<Vector3>();
                            listpos.Add(t.ViewPos);
                            SetLine(listpos, item.Key);
                        }
                    }
                }
            }
        }
    }

    public void SetLineBegin(int id, Thing t = null, Vector3? pos = null)
    {
        if (lineBegin.ContainsKey(id) == false)
        {
            // Passing neither a thing nor a position stores ThingID 0 and the zero vector, so the
            // line then starts at the world origin.
            lineBegin.Add(id, new LinkData { ThingID = t != null ? t.ID : 0, Pos = pos == null ? Vector3.zero : pos.Value });
        }
        else
        {
            lineBegin[id].ThingID = t != null ? t.ID : 0;
            lineBegin[id].Pos = pos == null ? Vector3.zero : pos.Value;
        }
    }

    public void ClearLineBegin(int id)
    {
        lineBegin.Remove(id);
    }

    /// <summary>
    /// Clones TempLine under the same parent and activates it on first use of an index; later calls
    /// return the cached renderer.
    /// </summary>
    private LineRenderer GetLine(int index)
    {
        LineRenderer line = null;
        if (!lines.TryGetValue(index, out line))
        {
            line = GameObject.Instantiate(TempLine).GetComponent<LineRenderer>();
            line.transform.SetParent(TempLine.transform.parent);
            lines[index] = line;
            line.gameObject.SetActive(true);
        }

        return line;
    }

    public void SetColor(Color color, int index = 0)
    {
        var line = GetLine(index);
        line.startColor = color;
        line.endColor = color;
    }

    public void SetWidth(float sw, float ew, int index = 0)
    {
        var line = GetLine(index);
        line.startWidth = sw;
        line.endWidth = ew;
    }

    /// <summary>
    /// Empties the line and forgets its target and start, so Update stops redrawing it; the
    /// renderer stays cached for reuse.
    /// </summary>
    public void SetLine(int index = 0)
    {
        var line = GetLine(index);
        if (line == null) return;
        line.positionCount = 0;
        links.Remove(index);
        lineBegin.Remove(index);
    }

    public void LinkTarget(Vector3 pos, int index = 0)
    {
        LinkData data = null;
        // Reuses the index's record if present, so this replaces any earlier thing target for the
        // index.
        if (links.TryGetValue(index, out data) == false)
        {
            data = new LinkData();
            links[index] = data;
        }

        data.Pos = pos;
        data.ThingID = 0;
    }

    public void LinkTarget(Thing t, int index = 0)
    {
        LinkData data = null;
        if (links.TryGetValue(index, out data) == false)
        {
            data = new LinkData();
            links[index] = data;
        }

        // The zero Pos is what makes Update treat this record as a thing link.
        data.Pos = Vector3.zero;
        data.ThingID = t.ID;
    }

    /// <summary>
    /// Writes the points into the line, putting a start point first when beginpos or View is given.
    /// Example: two points with a beginpos give positionCount 3, the start at 0 and the list at 1
    /// and 2.
    /// </summary>
    public void SetLine(List<Vector3> poss, int index = 0, Vector3? beginpos = null)
    {
        var line = GetLine(index);
        if (poss == null)
        {
            line.positionCount = 0;
        }
        else
        {
            float z = 0;
            var OFFSET = 0;
            if (beginpos != null || View != null)
            {
                OFFSET = 1;
                line.positionCount = poss.Count + 1;
                var pos = Vector3.zero;
                if (beginpos != null)
                {
                    pos = beginpos.Value;
                }
                else if (View != null)
                {
                    // Reached only with no beginpos, so a start taken from View gets z 0, while a
                    // View position passed in as beginpos, as Update does, keeps its own z.
                    pos = View.Pos;
                    pos.z = 0;
                }

                line.SetPosition(0, pos);
                z = pos.z;
            }
            else
            {
                line.positionCount = poss.Count;
            }

            for (var i = 0; i < poss.Count; i++)
            {
                var v = poss[i];
                // Every point takes the start point's z, or 0 when there is no start, so the whole
                // line lies at one depth.
                v.z = z;
                line.SetPosition(i + OFFSET, v);
            }
        }
    }

    /// <summary>
    /// Same layout as the overload above, but the points are grid keys converted through
    /// World.Key2Position and keep the z that conversion gives.
    /// </summary>
    public void SetLine(List<int> poss, int index = 0, Vector3? beginpos = null)
    {
        var line = GetLine(index);
        if (line == null) return;
        if (poss == null)
        {
            line.positionCount = 0;
        }
        else
        {
            var OFFSET = 0;
            if (beginpos != null || View != null)
            {
                line.positionCount = poss.Count + 1;
                var pos = Vector3.zero;
                if (beginpos != null)
                {
                    pos = beginpos.Value;
                }
                else if (View != null)
                {
                    pos = View.Pos;
                    pos.z = 0;
                }

                line.SetPosition(0, pos);
                OFFSET = 1;
            }
            else
            {
                line.positionCount = poss.Count;
            }

            for (var i = 0; i < poss.Count; i++)
            {
                line.SetPosition(i + OFFSET, World.Instance.Key2Position(poss[i]));
            }
        }
    }
}
