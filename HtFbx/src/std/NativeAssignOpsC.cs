/*
 * Declares a struct whose static Assign takes two pointers and has an empty body.
 */
namespace std
{
    unsafe struct NativeAssignOpsC
    {
        public static void Assign(NativeAssignOpsC* a, NativeAssignOpsC* b)
        {
        }
    }
}
