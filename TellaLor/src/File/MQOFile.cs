/*
 * Parses a Shift_JIS text 3D model file into materials, objects and a shared texture-name table.
 * Load checks two fixed header lines. It then pulls tokenized lines through ReadNextTokenList and
 * hands each top-level block opened by a trailing '{' to a material or object reader, skipping any
 * other block with ReadToBlockEnd. All readers share the StreamReader, the line counter used in
 * error messages and the end flag set by an Eof line. They must therefore run in file order, each
 * consuming exactly its own block including the closing brace. After the stream is closed,
 * texture, alpha and bump names are deduplicated into one list, and each material records its
 * indexes into it.
 */
using System;
using System.IO;
using System.Text;
using System.Globalization;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace TellaLor.File {

    /// <summary>
    /// One token: its kind and its text. Readers compare tokenValue against keywords and
    /// punctuation, and parse numbers and names from it.
    /// </summary>
    internal struct MQToken {
        public MQTokenType type;
        public string tokenValue;
    }

    /// <summary>
    /// Single-character kinds take the character's code as their value. The others start at 256,
    /// above every one-byte code, so the two ranges cannot collide.
    /// </summary>
    internal enum MQTokenType : int {
        NON = 0,
        // ここから１バイができ
        COMMA = ',',		// 44
        L_BRACE = '{',		// 123
        R_BRACE = '}',		// 125
        L_PARENTHESIS = '(',	// 40
        R_PARENTHESIS = ')',	// 41
        SUBSTITUTE = '=', 	// 61
        // ここから２バイト
        STRNG = 256,		// ""の間に入った文字列
        NUM = 257,		// 整数または実数
        KEYWORD = 258		// 数値以外か文字列以外で繋がっている文字列
    }

    /// <summary>
    /// Set from a shader(n) entry by casting the number straight to this enum, so a value outside 0
    /// to 4 is kept as an unnamed value rather than rejected.
    /// </summary>
    public enum MQMaterialShaderType {
        Classic = 0,
        Constant = 1,
        Lambert = 2,
        Phong = 3,
        Blinn = 4
    };
    /// <summary>
    /// Attributes from one line of the Material block. The three Idx fields stay 0 while parsing,
    /// until Load fills them with positions in TexturePathList.
    /// </summary>
    public struct MQMaterial {
        public string name;
        public MQMaterialShaderType shader;

        public TellaLor.Math.Color color;
        public float diffuse;
        public float ambinet;
        public float emissive;
        public float specular;
        public float power;
        public string texName;
        public string alphaName;
        public string bumpName;
        public int texIdx;
        public int alphaIdx;
        public int bumpIdx;
    }
    /// <summary>
    /// One Object block. The loader only returns it with vertexList and faceList non-null, and mqo
    /// points back to the file that produced it.
    /// </summary>
    public struct MQObject {
        public MQOFile mqo;
        public string name;
        public bool visible;
        public List<TellaLor.Math.Vector3> vertexList;
        public List<MQFacet> faceList;
    }
    /// <summary>
    /// One face line. material indexes the material list and is 0 when the line has no M entry.
    /// polygonVertexList holds indexes into the object's vertexList, and uvList has one coordinate
    /// per corner or is empty.
    /// </summary>
    public struct MQFacet {
        public int material;
        public List<int> polygonVertexList;
        public List<TellaLor.Math.Vector2> uvList;
    }

    public class MQOFile {
        /// <summary>
        /// Open only during Load; every read helper pulls its lines from it.
        /// </summary>
        StreamReader sr;
        /// <summary>
        /// Count of lines consumed so far, reported in parse errors.
        /// </summary>
        int lineIdx;
        /// <summary>
        /// Set once the Eof line is seen; ReadNextTokenList then returns null without reading
        /// further.
        /// </summary>
        bool readEnd;

        /// <summary>
        /// None of these lists are ever cleared, so a second Load on the same instance appends to
        /// what the first one produced.
        /// </summary>
        List<MQMaterial> materialList = new List<MQMaterial>();
        List<MQObject> objList = new List<MQObject>();
        List<string> texPathList = new List<string>();

        ReadOnlyCollection<MQMaterial> readOnlyMaterialList;
        ReadOnlyCollection<MQObject> readOnlyObjList;
        ReadOnlyCollection<string> readOnlyTexPathList;

        /// <summary>
        /// Each wrapper is made once here. ReadOnlyCollection is a live view, so the public
        /// properties show what Load adds later while callers cannot modify the lists.
        /// </summary>
        public MQOFile() {
            readOnlyMaterialList = new ReadOnlyCollection<MQMaterial>(materialList);
            readOnlyObjList = new ReadOnlyCollection<MQObject>(objList);
            readOnlyTexPathList = new ReadOnlyCollection<string>(texPathList);
        }

        /// <summary>
        /// Returns the tokens of the next line that has any, skipping blank ones. It returns null
        /// at the Eof line and on every call after it. Running out of lines while skipping throws,
        /// since the file must end with Eof.
        /// </summary>
        MQTokenaizer ReadNextTokenList() {
            if (readEnd) {
                return null;
            }
            string line = sr.ReadLine();
            lineIdx++;
            MQTokenaizer toka = new MQTokenaizer(line);
            while (toka.Count == 0) {
                line = sr.ReadLine();
                lineIdx++;
                if (line == null) {
                    //「Eof」でもなければ、空でもない
                    throw new Exception("No MQToken");
                }
                toka = new MQTokenaizer(line);
            }
            // Only the first token is checked, so a line beginning with Eof ends reading even if
            // more tokens follow.
            if (toka[0].tokenValue == "Eof") {
                readEnd = true;
                return null;
            }
            return toka;
        }
        /// <summary>
        /// Consumes lines up to the '}' closing a block whose opening line was already read. A
        /// nested line ending in '{' recurses first, so the inner closing brace is not taken as
        /// this block's end. Reaching Eof first throws.
        /// </summary>
        void ReadToBlockEnd() {
            MQTokenaizer toka = ReadNextTokenList();
            if (toka == null) {
                throw new Exception("Search Block End Error");
            }
            for (; toka == null || toka[toka.Count - 1].type != MQTokenType.R_BRACE; toka = ReadNextTokenList()) {		
                if (toka == null) {
                    throw new Exception("Search Block End Error");
                }
                if (toka[toka.Count - 1].type == MQTokenType.L_BRACE) {
                    ReadToBlockEnd();
                }
            }
            return;
        }
        /// <summary>
        /// Fills the lists from fileName. A parse error throws, and the reader is closed either
        /// way, but anything added before the error stays in the lists.
        /// </summary>
        public void Load(string fileName) {
            //とりあえず、メタセコのファイルは
            //日本語の環境依存文字しか使ってないはずだし、それを読み込むのにUnicodeもねぇだろうってことで

            //Encodingの列挙子→UTF8,Unicodeあたりしか定義されてないので取り敢えず（ASCIIは除く)
            sr = new StreamReader(fileName, Encoding.GetEncoding("Shift_JIS"));

            try {
                lineIdx = 0;
                readEnd = false;
                // Both header lines must match exactly, including case and spacing, before any
                // token is read.
                if (sr.ReadLine() != "Metasequoia Document") {
                    throw new Exception("1st line != Metasequoia Document");
                }
                lineIdx++;
                if (sr.ReadLine() != "Format Text Ver 1.0") {
                    throw new Exception("2nd line != Format Text Ver 1.0");
                }
                lineIdx++;

                // At top level, lines that do not end in '{' are ignored.
                for (MQTokenaizer toka = ReadNextTokenList(); toka != null; toka = ReadNextTokenList()) {
                    if (toka[toka.Count - 1].type != MQTokenType.L_BRACE) {
                        //{で終わってないから、ブロック指定の最後行ではない･･･
                        continue;
                    }
                    // The Scene block and any unrecognized block are skipped whole; nothing from
                    // them is kept.
                    if (toka[0].tokenValue == "Scene") {
                        ReadToBlockEnd();
                    }
                    else if (toka[0].tokenValue == "Material") {
                        // For a header such as Material 3 {, the second token gives the number of
                        // material lines to read.
                        int materialCount = int.Parse(toka[1].tokenValue);
                        ReadMaterialBlock(materialCount);
                    }
                    else if (toka[0].tokenValue == "Object") {
                        // The object's name is the second token of its header line.
                        string objName = toka[1].tokenValue;
                        MQObject obj = ReadObjectBlock(objName);
                        objList.Add(obj);
                    }
                    else {
                        ReadToBlockEnd();
                    }
                }
            }
            finally {
                sr.Close();
            }
            //テクスチャファイル名リストの生成
            //テクスチャファイル名をリスト化して、重複を省いて、かつ、マテリアルから参照できるようにする

            //とりあえず部分文字列とかはないという前提で、総当たり
            for (int i = 0; i < materialList.Count; i++) {
                // 値型なので参照で取ると変更できない！
                MQMaterial mat = materialList[i];

                // Names are deduplicated by exact string match with a linear search. A material
                // without a tex, aplane or bump entry has a null name, and null is stored and
                // matched like any other name. Example: material 0 with only tex a.png gives the
                // list [a.png, null] and indexes 0, 1, 1. Material 1 with the same tex then reuses
                // 0, 1, 1 without adding anything.
                int idx = texPathList.IndexOf(mat.texName);
                if (idx == -1) {
                    idx = texPathList.Count;
                    texPathList.Add(mat.texName);
                }
                mat.texIdx = idx;

                idx = texPathList.IndexOf(mat.alphaName);
                if (idx == -1) {
                    idx = texPathList.Count;
                    texPathList.Add(mat.alphaName);
                }
                mat.alphaIdx = idx;

                idx = texPathList.IndexOf(mat.bumpName);
                if (idx == -1) {
                    idx = texPathList.Count;
                    texPathList.Add(mat.bumpName);
                }
                mat.bumpIdx = idx;

                // MQMaterial is a struct, so the edited copy must be written back or the indexes
                // are lost.
                materialList[i] = mat;
            }
        }

        /// <summary>
        /// Throws, with the current line count, when the token's text differs from the expected
        /// punctuation.
        /// </summary>
        void CheckToken(MQToken token, string val) {
            if (token.tokenValue != val) {
                throw new Exception("line:" + lineIdx + " Token Error:" + token.tokenValue);
            }
        }
        /// <summary>
        /// Reads exactly materialCount lines, one material each, then requires a line starting with
        /// '}'.
        /// </summary>
        void ReadMaterialBlock(int materialCount) {
            MQTokenaizer toka = null;
            for (int i = 0; i < materialCount; i++) {
                toka = ReadNextTokenList();
                MQMaterial mat = new MQMaterial();
                // Phong is the default when the line has no shader entry.
                mat.shader = MQMaterialShaderType.Phong;
                mat.name = toka[0].tokenValue;
                // idx walks the line left to right, and each case consumes its own group of '(',
                // values and ')'. A keyword not listed matches no case, so the loop steps over it
                // and its bracketed values one token at a time.
                for (int idx = 1; idx < toka.Count;) {
                    switch (toka[idx++].tokenValue) {
                    case "shader":
                        CheckToken(toka[idx++], "(");
                        mat.shader = (MQMaterialShaderType)int.Parse(toka[idx++].tokenValue);
                        CheckToken(toka[idx++], ")");
                        break;
                    case "col":
                        CheckToken(toka[idx++], "(");
                        // col holds four numbers in r, g, b, a order; col(1.000 0.500 0.500 1.000)
                        // gives r=1, g=0.5, b=0.5, a=1. InvariantCulture keeps '.' as the decimal
                        // point whatever the system locale.
                        mat.color.r = float.Parse(toka[idx++].tokenValue, CultureInfo.InvariantCulture);
                        mat.color.g = float.Parse(toka[idx++].tokenValue, CultureInfo.InvariantCulture);
                        mat.color.b = float.Parse(toka[idx++].tokenValue, CultureInfo.InvariantCulture);
                        mat.color.a = float.Parse(toka[idx++].tokenValue, CultureInfo.InvariantCulture);
                        CheckToken(toka[idx++], ")");
                        break;
                    case "dif":
                        CheckToken(toka[idx++], "(");
                        mat.diffuse = float.Parse(toka[idx++].tokenValue, CultureInfo.InvariantCulture);
                        CheckToken(toka[idx++], ")");
                        break;
                    case "amb":
                        CheckToken(toka[idx++], "(");
                        mat.ambinet = float.Parse(toka[idx++].tokenValue, CultureInfo.InvariantCulture);
                        CheckToken(toka[idx++], ")");
                        break;
                    case "emi":
                        CheckToken(toka[idx++], "(");
                        mat.emissive = float.Parse(toka[idx++].tokenValue, CultureInfo.InvariantCulture);
                        CheckToken(toka[idx++], ")");
                        break;
                    case "spc":
                        CheckToken(toka[idx++], "(");
                        mat.specular = float.Parse(toka[idx++].tokenValue, CultureInfo.InvariantCulture);
                        CheckToken(toka[idx++], ")");
                        break;
                    case "pow":
                        CheckToken(toka[idx++], "(");
                        mat.power = float.Parse(toka[idx++].tokenValue, CultureInfo.InvariantCulture);
                        CheckToken(toka[idx++], ")");
                        break;
                    case "tex":
                        CheckToken(toka[idx++], "(");
                        // Texture names are kept as token text; Load later turns them into
                        // indexes.
                        mat.texName = toka[idx++].tokenValue;
                        CheckToken(toka[idx++], ")");
                        break;
                    case "aplane":
                        CheckToken(toka[idx++], "(");
                        mat.alphaName = toka[idx++].tokenValue;
                        CheckToken(toka[idx++], ")");
                        break;
                    case "bump":
                        CheckToken(toka[idx++], "(");
                        mat.bumpName = toka[idx++].tokenValue;
                        CheckToken(toka[idx++], ")");
                        break;
                    }
                }
                materialList.Add(mat);
            }
            toka = ReadNextTokenList();
            CheckToken(toka[0], "}");
        }
        /// <summary>
        /// Reads attribute lines until the closing brace, skipping any other nested block whole;
        /// both vertex and face blocks must be present, otherwise the object is rejected.
        /// </summary>
        MQObject ReadObjectBlock(string objName) {
            MQObject obj = new MQObject();
            obj.name = objName;
            obj.mqo = this;
            MQTokenaizer toka;
            // Stops at a line whose first token is '}', or at Eof (null), which the check below
            // rejects.
            for (toka = ReadNextTokenList(); toka != null && toka[0].type != MQTokenType.R_BRACE; toka = ReadNextTokenList()) {
                if (toka[0].tokenValue == "visible") {
                    // Any value other than 0 makes the object visible.
                    obj.visible = (toka[1].tokenValue != "0");
                }
                else if (toka[0].tokenValue == "vertex") {
                    int vertexCount = int.Parse(toka[1].tokenValue);
                    obj.vertexList = ReadVertexBlock(vertexCount);
                }
                else if (toka[0].tokenValue == "face") {
                    int faceCount = int.Parse(toka[1].tokenValue);
                    obj.faceList = ReadFaceBlock(faceCount);
                }
                else if (toka[toka.Count - 1].type == MQTokenType.L_BRACE) {
                    ReadToBlockEnd();
                }
            }
            if (toka == null || obj.vertexList == null || obj.faceList == null) {
                throw new Exception("Read Object Block Error");
            }
            return obj;
        }
        /// <summary>
        /// Reads vertexNum lines of x y z numbers, ignoring any tokens after the third on a line.
        /// The line after the last vertex must start with '}'.
        /// </summary>
        List<TellaLor.Math.Vector3> ReadVertexBlock(int vertexNum) {
            List<TellaLor.Math.Vector3> vertexList = new List<TellaLor.Math.Vector3>();
            MQTokenaizer toka = null;
            for (int i = 0; i < vertexNum; i++) {
                toka = ReadNextTokenList();
                TellaLor.Math.Vector3 vertex = new TellaLor.Math.Vector3(
                    float.Parse(toka[0].tokenValue, CultureInfo.InvariantCulture),
                    float.Parse(toka[1].tokenValue, CultureInfo.InvariantCulture),
                    float.Parse(toka[2].tokenValue, CultureInfo.InvariantCulture)
                );
                vertexList.Add(vertex);
            }
            toka = ReadNextTokenList();
            if (toka[0].type != MQTokenType.R_BRACE) {
                throw new Exception("line:" + lineIdx + " Read Vertex Block Error");
            }
            return vertexList;
        }
        /// <summary>
        /// Each line starts with the corner count n, which fixes how many indexes V holds and how
        /// many pairs UV holds. For example, 3 V(0 1 2) M(1) UV(0 0 1 0 1 1) gives three vertex
        /// indexes, material 1 and three UV pairs from six numbers.
        /// </summary>
        List<MQFacet> ReadFaceBlock(int faceNum) {
            List<MQFacet> faceList = new List<MQFacet>();
            MQTokenaizer toka = null;
            for (int f = 0; f < faceNum; f++) {
                toka = ReadNextTokenList();
                int polyVertNum = int.Parse(toka[0].tokenValue);
                MQFacet facet = new MQFacet();
                facet.uvList = new List<TellaLor.Math.Vector2>();
                for (int idx = 1; idx < toka.Count;) {
                    switch (toka[idx++].tokenValue) {
                    case "V":
                        CheckToken(toka[idx++], "(");
                        facet.polygonVertexList = new List<int>();
                        for (int v = 0; v < polyVertNum; v++) {
                            facet.polygonVertexList.Add(int.Parse(toka[idx++].tokenValue));
                        }
                        CheckToken(toka[idx++], ")");
                        break;
                    case "M":
                        CheckToken(toka[idx++], "(");
                        facet.material = int.Parse(toka[idx++].tokenValue);
                        CheckToken(toka[idx++], ")");
                        break;
                    case "UV":
                        CheckToken(toka[idx++], "(");
                        for (int u = 0; u < polyVertNum; u++) {
                            TellaLor.Math.Vector2 uv = new TellaLor.Math.Vector2(
                                float.Parse(toka[idx++].tokenValue, CultureInfo.InvariantCulture),
                                float.Parse(toka[idx++].tokenValue, CultureInfo.InvariantCulture)
                            );
                            facet.uvList.Add(uv);
                        }
                        CheckToken(toka[idx++], ")");
                        break;
                    }
                }
                // V is the only entry a face must have; M and UV may be missing.
                if (facet.polygonVertexList == null) {
                    throw new Exception("Read Face Error");
                }
                faceList.Add(facet);
            }
            toka = ReadNextTokenList();
            if (toka[0].type != MQTokenType.R_BRACE) {
                throw new Exception("line:" + lineIdx + " Read Face Block Error");
            }
            return faceList;
        }
        /// <summary>
        /// Read-only view; its contents appear as Load adds them.
        /// </summary>
        public IList<MQMaterial> MaterialList {
            get {
                return readOnlyMaterialList;
            }
        }
        public IList<MQObject> ObjectList {
            get {
                return readOnlyObjList;
            }
        }
        public IList<string> TexturePathList {
            get {
                return readOnlyTexPathList;
            }
        }
    }
}
