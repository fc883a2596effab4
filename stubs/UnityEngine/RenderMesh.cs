// Stand-in for the Unity engine: Mesh and CombineInstance (the mesh keeps its uv and submesh count).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Mesh : Object
    {
        public Mesh()
        {
            name = "";
        }

        internal Mesh(Mesh source)
        {
            name = source.name + " Instance";
            uv = (Vector2[])source.uv.Clone();
            subMeshCount = source.subMeshCount;
        }

        public Vector2[] uv { get; set; } = new Vector2[0];

        public int subMeshCount { get; set; } = 1;

        // No normals are kept: nothing is lit or drawn.
        public void RecalculateNormals()
        {
        }

        // Each instance adds its mesh's vertices (here their uv); merged, the result is one submesh.
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
        {
            var all = new List<Vector2>();
            foreach (CombineInstance c in combine)
            {
                if (c.mesh != null)
                {
                    all.AddRange(c.mesh.uv);
                }
            }
            uv = all.ToArray();
            subMeshCount = mergeSubMeshes ? 1 : combine.Length;
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }

        public int subMeshIndex { get; set; }

        public Matrix4x4 transform { get; set; }
    }
}
