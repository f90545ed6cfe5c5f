// Stand-in for the FBX SDK 2006.11.1 (manager and scene), which can't be had. It only holds the
// scene that HtFbx builds; KFbxExporter writes it out as plain text.
using System.Collections.Generic;

namespace fbxsdk_2006_11_1
{
    internal class KFbxSdkManager
    {
        public KFbxScene CreateScene()
        {
            return new KFbxScene();
        }
    }

    internal class KFbxScene
    {
        public readonly KFbxNode RootNode = new KFbxNode("RootNode");
        public readonly List<KFbxSurfacePhong> Materials = new List<KFbxSurfacePhong>();
        public readonly List<KFbxTexture> Textures = new List<KFbxTexture>();
        public readonly List<KFbxTake> Takes = new List<KFbxTake>();
    }
}
