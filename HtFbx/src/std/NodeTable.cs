using System.Collections.Generic;
using fbxsdk_2006_11_1;

namespace std
{
    /// <summary>
    /// The FBX node made for each TellaLor node.
    /// </summary>
    internal class NodeTable : Dictionary<TellaLor.Scene.Node, KFbxNode>
    {
    }
}
