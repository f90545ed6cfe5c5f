using System.Runtime.InteropServices;

namespace fbxsdk_2006_11_1
{
    /// <summary>
    /// The struct is 16 bytes; its pointer-taking Assign and Release helpers pass their arguments
    /// to Module1 calls.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    unsafe struct KFbxVector2
    {
        public static void Assign(KFbxVector2* a, KFbxVector2* b)
        {
            Module1.agv(a, b);
        }

        public static void Release(KFbxVector2* a)
        {
            Module1.agx(a);
        }
    }
}
