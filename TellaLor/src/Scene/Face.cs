/*
 * Describes one polygon by its vertex indices, its per-vertex UVs, a material index and eight
 * texture slots. Indices and UVs are added through separate Add methods, and nothing keeps the two
 * lists the same length. Callers read them through read-only wrappers built once in the
 * constructor.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using TellaLor.Math;

namespace TellaLor.Scene
{
    public class Face
    {
        private int material;
        private List<int> vertexIndexList = new List<int>();
        private List<Vector2> uvList = new List<Vector2>();
        /// <summary>
        /// Eight slots, each -1 at the start. The getter returns this same array, so callers can
        /// write slots directly.
        /// </summary>
        private int[] textureList = { -1, -1, -1, -1, -1, -1, -1, -1 };

        ReadOnlyCollection<int> readOnlyVertexIndexList;
        ReadOnlyCollection<Vector2> readOnlyUvList;

        public Face()
        {
            // The wrappers are views over the live lists, not copies, so later AddPolygon and
            // AddPolygonUV calls show up through VertexIndexList and UvList.
            readOnlyVertexIndexList = new ReadOnlyCollection<int>(vertexIndexList);
            readOnlyUvList = new ReadOnlyCollection<Vector2>(uvList);
        }

        public void AddPolygon(int vtxIdx)
        {
            vertexIndexList.Add(vtxIdx);
        }

        public void AddPolygonUV(Vector2 uv)
        {
            uvList.Add(uv);
        }

        public IList<int> VertexIndexList
        {
            get
            {
                return readOnlyVertexIndexList;
            }
        }
        public IList<Vector2> UvList
        {
            get
            {
                return readOnlyUvList;
            }
        }

        public int Material
        {
            get
            {
                return material;
            }
            set
            {
                material = value;
            }
        }

        public int[] TextureList
        {
            get
            {
                return textureList;
            }
        }
    }
}
