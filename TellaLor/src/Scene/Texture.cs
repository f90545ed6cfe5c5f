/*
 * Holds a texture's name and file name. The file name is fixed by the constructor, while the name
 * can be changed. Two textures are compared by file name only.
 */
using TellaLor.Math;

namespace TellaLor.Scene
{
    //---------------------------------------------------------
    /// <summary>
    /// テクスチャ情報用クラス
    /// </summary>
    //---------------------------------------------------------
    public class Texture
    {
        private string name;
        private string fileName;

        /// <summary>
        /// This constructor leaves the file name null, and nothing can set it later.
        /// </summary>
        public Texture()
        {
        }

        public Texture(string fileName)
        {
            this.fileName = fileName;
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string FileName
        {
            get { return fileName; }
        }

        //---------------------------------------------------------
        /// <summary>
        /// テクスチャファイル名が同じかどうか
        /// </summary>
        /// <param name="tex"></param>
        /// <returns></returns>
        //---------------------------------------------------------
        public bool EqualTextureFileName(Texture tex)
        {
            // Ordinal string comparison that ignores Name; two textures that both have a null file
            // name compare equal, and tex must not be null.
            return (fileName == tex.fileName);
        }
    }
}
