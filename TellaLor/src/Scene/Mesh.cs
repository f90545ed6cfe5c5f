/*
 * Stores the vertex positions and faces of one mesh, together with the Model given at construction
 * and an optional SkinDeform. Vertices and faces are added with the Add methods. They are read
 * through read-only views that reflect later additions. Transform applies a matrix to every stored
 * vertex in place.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using TellaLor.Math;

namespace TellaLor.Scene
{
    public class Mesh
    {
        private Model model;
        private List<Vector3> vertexList = new List<Vector3>();
        private List<Face> faceList = new List<Face>();
        /// <summary>
        /// Null until a caller sets SkinDeform; nothing here assigns it otherwise.
        /// </summary>
        private SkinDeform skinDeform = null;

        ReadOnlyCollection<Vector3> readOnlyVertexList;
        ReadOnlyCollection<Face> readOnlyFaceList;

        public Mesh(Model model)
        {
            this.model = model;
            // Built once over the live lists, so each property returns the same wrapper and it
            // shows every vertex or face added later.
            readOnlyVertexList = new ReadOnlyCollection<Vector3>(vertexList);
            readOnlyFaceList = new ReadOnlyCollection<Face>(faceList);
        }
        
        public void Transform(Matrix44 mat)
        {
            // Each vertex is read, passed through Transform, and written back at the same index.
            // The list keeps its count and order, so anything that refers to a vertex by position
            // still points at the same vertex.
            int size = vertexList.Count;
            for (int i=0; i < size; ++i)
            {
                Vector3 vec = vertexList[i];
                vec.Transform(mat);
                vertexList[i] = vec;
            }
        }

        public Model Model
        {
            get {
                return model;
            }
        }
        public void AddVertex(Vector3 vtx)
        {
            vertexList.Add(vtx);
        }

        public void AddFace(Face face)
        {
            faceList.Add(face);
        }

        public IList<Vector3> VertexList
        {
            get
            {
                return readOnlyVertexList;
            }
        }
        public IList<Face> FaceList
        {
            get
            {
                return readOnlyFaceList;
            }
        }
        public SkinDeform SkinDeform
        {
            get
            {
                return skinDeform;
            }
            set
            {
                skinDeform = value;
            }
        }
    }
}
