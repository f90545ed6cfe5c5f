/*
 * Declares a struct whose static Assign takes two pointers and has an empty body.
 */
namespace std
{
    unsafe struct NativeAssignOpsF
    {
        public static void Assign(NativeAssignOpsF* a, NativeAssignOpsF* b)
        {
        }
    }
}
