using System.Collections.Generic;
using fbxsdk_2006_11_1;

namespace std
{
    /// <summary>
    /// The FBX nodes that were given a skeleton, in creation order.
    /// </summary>
    internal class SkeletonList : List<KFbxNode>
    {
    }
}
