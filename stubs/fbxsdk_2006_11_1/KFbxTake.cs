// Stand-in for the FBX SDK 2006.11.1 (takes and animation curves), which can't be had. A take
// holds each animated node's curves as (frame, value) keys.
using System.Collections.Generic;

namespace fbxsdk_2006_11_1
{
    internal class KFbxTake
    {
        public readonly string Name;
        public double Start;
        public double Stop;
        public readonly List<KFbxNode> Nodes = new List<KFbxNode>();
        public readonly List<KFbxNodeCurves> Curves = new List<KFbxNodeCurves>();

        public KFbxTake(string name)
        {
            Name = name;
        }

        /// <summary>
        /// The node's curves in this take, created empty on first use.
        /// </summary>
        public KFbxNodeCurves GetNodeCurves(KFbxNode node)
        {
            int idx = Nodes.IndexOf(node);
            if (idx == -1) {
                Nodes.Add(node);
                Curves.Add(new KFbxNodeCurves());
                idx = Curves.Count - 1;
            }
            return Curves[idx];
        }
    }

    internal class KFbxNodeCurves
    {
        public readonly KFbxCurve[] Translation = { new KFbxCurve(), new KFbxCurve(), new KFbxCurve() };
        public readonly KFbxCurve[] Rotation = { new KFbxCurve(), new KFbxCurve(), new KFbxCurve() };
        public readonly KFbxCurve[] Scaling = { new KFbxCurve(), new KFbxCurve(), new KFbxCurve() };
        public readonly KFbxCurve Visibility = new KFbxCurve();
    }

    internal class KFbxCurve
    {
        public readonly List<double> Frames = new List<double>();
        public readonly List<double> Values = new List<double>();

        public void AddKey(double frame, double value)
        {
            Frames.Add(frame);
            Values.Add(value);
        }
    }
}
