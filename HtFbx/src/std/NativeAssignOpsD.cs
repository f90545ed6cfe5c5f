/*
 * Declares a struct whose static Assign takes two pointers and has an empty body.
 */
namespace std
{
    unsafe struct NativeAssignOpsD
    {
        public static void Assign(NativeAssignOpsD* a, NativeAssignOpsD* b)
        {
        }
    }
}
