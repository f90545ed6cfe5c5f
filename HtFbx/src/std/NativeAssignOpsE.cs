/*
 * Declares a struct whose static Assign takes two pointers and has an empty body.
 */
namespace std
{
    unsafe struct NativeAssignOpsE
    {
        public static void Assign(NativeAssignOpsE* a, NativeAssignOpsE* b)
        {
        }
    }
}
