using System.Collections.Generic;

namespace std
{
    /// <summary>
    /// How many polygons use each model texture index; unused indices are absent.
    /// </summary>
    internal class TextureRefCountList : Dictionary<int, int>
    {
    }
}
