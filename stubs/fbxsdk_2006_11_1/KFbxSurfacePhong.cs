// Stand-in for the FBX SDK 2006.11.1 (Phong material and texture), which can't be had. Plain
// data holders; colours are (r, g, b, a).
namespace fbxsdk_2006_11_1
{
    internal class KFbxSurfacePhong
    {
        public string Name;
        public string ShadingModel;
        public double[] Diffuse;
        public double[] Ambient;
        public double[] Emissive;
        public double[] Specular;
        public double Shininess;
        public double Alpha;
    }

    internal class KFbxTexture
    {
        public string Name;
        public string FileName;
    }
}
