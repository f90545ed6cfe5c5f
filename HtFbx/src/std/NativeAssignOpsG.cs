/*
 * Declares a struct whose static Assign takes two pointers and has an empty body.
 */
namespace std
{
    unsafe struct NativeAssignOpsG
    {
        public static void Assign(NativeAssignOpsG* a, NativeAssignOpsG* b)
        {
        }
    }
}
