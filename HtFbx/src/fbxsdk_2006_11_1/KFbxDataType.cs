/*
 * Gives a 4-byte sequential struct static Assign and Release helpers that hand their pointers to
 * Module1 calls.
 */
using System.Runtime.InteropServices;

namespace fbxsdk_2006_11_1
{
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    unsafe internal struct KFbxDataType
    {
        public static void Assign(KFbxDataType* a, KFbxDataType* b)
        {
            Module1.ahy(a, b);
        }

        public static void Release(KFbxDataType* a)
        {
            Module1.acs(a);
        }
    }
}
