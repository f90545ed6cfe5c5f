// Stand-in for the native module's functions, which can't be had: each one only copies *b into
// *a or resets *a to its default, as its callers expect.

/// <summary>
/// Plain managed replacements for the native assign and release calls.
/// </summary>
internal static unsafe class Module1
{
    public static void ahx(std.NativeAssignOpsA* a, std.NativeAssignOpsA* b)
    {
        *a = *b;
    }

    public static void ahw(std.NativeAssignOpsB* a, std.NativeAssignOpsB* b)
    {
        *a = *b;
    }

    public static void ahy(fbxsdk_2006_11_1.KFbxDataType* a, fbxsdk_2006_11_1.KFbxDataType* b)
    {
        *a = *b;
    }

    public static void agv(fbxsdk_2006_11_1.KFbxVector2* a, fbxsdk_2006_11_1.KFbxVector2* b)
    {
        *a = *b;
    }

    public static void acs(fbxsdk_2006_11_1.KFbxDataType* a)
    {
        *a = default(fbxsdk_2006_11_1.KFbxDataType);
    }

    public static void agx(fbxsdk_2006_11_1.KFbxVector2* a)
    {
        *a = default(fbxsdk_2006_11_1.KFbxVector2);
    }
}
