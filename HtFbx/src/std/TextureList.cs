using System.Collections.Generic;
using fbxsdk_2006_11_1;

namespace std
{
    /// <summary>
    /// The FBX texture of each model texture index that got one.
    /// </summary>
    internal class TextureList : Dictionary<int, KFbxTexture>
    {
    }
}
