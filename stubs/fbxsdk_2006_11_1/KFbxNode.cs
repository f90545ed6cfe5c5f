// Stand-in for the FBX SDK 2006.11.1 (node, skeleton, mesh, cluster), which can't be had. Plain
// data holders; rotations are in degrees.
using System.Collections.Generic;

namespace fbxsdk_2006_11_1
{
    /// <summary>
    /// The node here is a plain data holder with public fields and a public constructor, unlike the
    /// FBX SDK, whose nodes are created through the SDK manager and used through methods.
    /// </summary>
    internal class KFbxNode
    {
        public readonly string Name;
        public double[] Translation = { 0, 0, 0 };
        public double[] Rotation = { 0, 0, 0 };
        public double[] Scaling = { 1, 1, 1 };
        public bool Visibility = true;
        public readonly List<KFbxNode> Children = new List<KFbxNode>();
        /// <summary>A KFbxMesh, a KFbxSkeleton or null.</summary>
        public object Attribute;

        public KFbxNode(string name)
        {
            Name = name;
        }
    }

    internal class KFbxSkeleton
    {
    }

    internal class KFbxMesh
    {
        public readonly List<double[]> ControlPoints = new List<double[]>();
        public readonly List<KFbxPolygon> Polygons = new List<KFbxPolygon>();
        public readonly List<KFbxCluster> Clusters = new List<KFbxCluster>();
    }

    internal class KFbxPolygon
    {
        public readonly List<int> Vertices = new List<int>();
        public readonly List<double[]> UVs = new List<double[]>();
        public KFbxSurfacePhong Material;
        public KFbxTexture Texture;
    }

    internal class KFbxCluster
    {
        public KFbxNode Link;
        public readonly List<int> Indices = new List<int>();
        public readonly List<double> Weights = new List<double>();
        /// <summary>Row-major 4x4 matrices.</summary>
        public double[] TransformMatrix;
        public double[] TransformLinkMatrix;
    }
}
