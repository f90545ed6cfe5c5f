using System.Collections.Generic;
using fbxsdk_2006_11_1;

namespace std
{
    /// <summary>
    /// The FBX material of each model material; index i is the model's material i.
    /// </summary>
    internal class MaterialList : List<KFbxSurfacePhong>
    {
    }
}
