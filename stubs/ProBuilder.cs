// Library replacement for the ProBuilder 2 calls src/ makes: a real cube primitive with faces,
// shared corner groups and vertex colours.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ProBuilder2.Common
{
    public enum Shape { Cube }

    public class pb_IntArray
    {
        public int[] array;
        public pb_IntArray(int[] values) { array = values; }
    }

    public class pb_Face
    {
        public int[] indices;
        internal Color32[] colors;
        public pb_Face(int[] indices) { this.indices = indices; }
        /// <summary>One colour per entry of indices, applied to the vertices by pb_Object.Refresh.</summary>
        public void SetColors(Color32[] c) { colors = c; }
    }

    public static class pb_IntArrayUtility
    {
        /// <summary>The shared group holding that vertex, or -1.</summary>
        public static int IndexOf(pb_IntArray[] sharedIndices, int vertex)
        {
            for (int i = 0; i < sharedIndices.Length; i++)
                if (sharedIndices[i].array.Contains(vertex)) return i;
            return -1;
        }
    }

    public static class ProBuilder
    {
        public static pb_Object CreatePrimitive(Shape shape)
        {
            var go = new GameObject("Cube");
            go.AddComponent<MeshFilter>();
            go.AddComponent<MeshRenderer>();
            pb_Object pb = go.AddComponent<pb_Object>();
            Vector3[] corners = new Vector3[8];
            for (int i = 0; i < 8; i++) corners[i] = new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) - 0.5f);
            int[][] quads = { new[] { 0, 1, 2, 3 }, new[] { 4, 5, 6, 7 }, new[] { 0, 1, 4, 5 }, new[] { 2, 3, 6, 7 }, new[] { 0, 2, 4, 6 }, new[] { 1, 3, 5, 7 } };
            var vertices = new List<Vector3>();
            var groups = Enumerable.Range(0, 8).Select(_ => new List<int>()).ToArray();
            var faces = new List<pb_Face>();
            foreach (int[] q in quads)
            {
                int b = vertices.Count;
                foreach (int corner in q) { groups[corner].Add(vertices.Count); vertices.Add(corners[corner]); }
                faces.Add(new pb_Face(new[] { b, b + 1, b + 2, b + 1, b + 3, b + 2 }));
            }
            pb.vertices = vertices.ToArray();
            pb.colors = Enumerable.Repeat(Color.white, vertices.Count).ToArray();
            pb.faces = faces.ToArray();
            pb.sharedIndices = groups.Select(g => new pb_IntArray(g.ToArray())).ToArray();
            return pb;
        }
    }
}

/// <summary>ProBuilder's editable mesh component.</summary>
public class pb_Object : MonoBehaviour
{
    public ProBuilder2.Common.pb_IntArray[] sharedIndices;
    public ProBuilder2.Common.pb_Face[] faces;
    public Vector3[] vertices;
    public Color[] colors;
    [System.NonSerialized] public int verifyCount;

    /// <summary>Checks the shared groups cover every vertex; counted, so a rebuild can be seen.</summary>
    public bool Verify()
    {
        verifyCount++;
        return sharedIndices != null && vertices != null && sharedIndices.Sum(s => s.array.Length) == vertices.Length;
    }

    /// <summary>Applies each face's colours to the vertex colours.</summary>
    public void Refresh()
    {
        foreach (var face in faces)
            if (face.colors != null)
                for (int i = 0; i < face.indices.Length && i < face.colors.Length; i++) colors[face.indices[i]] = face.colors[i];
    }
}
