/*
 * Declares a pointer-based CopyFrom that passes both pointers to Module1.ahx.
 */
namespace std
{
    unsafe struct NativeAssignOpsA
    {
        public static void CopyFrom(NativeAssignOpsA* a, NativeAssignOpsA* b)
        {
            Module1.ahx(a, b);
        }
    }
}
