/*
 * Declares a pointer-based MoveFrom that passes both pointers to Module1.ahw.
 */
namespace std
{
    unsafe struct NativeAssignOpsB
    {
        public static void MoveFrom(NativeAssignOpsB* a, NativeAssignOpsB* b)
        {
            Module1.ahw(a, b);
        }
    }
}
