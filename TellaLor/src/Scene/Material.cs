/*
 * A plain data holder for a surface's name, shading name, four colours, alpha and specular power.
 * Every field starts with a default value, and each property reads or writes its field directly
 * with no checks.
 */
using TellaLor.Math;

namespace TellaLor.Scene
{
    //-------------------------------------------------------------------------
    /// <summary>
    /// マテリアルクラス
    /// </summary>
    //-------------------------------------------------------------------------
    public class Material
    {
        /// <summary>
        /// Name and shading start as empty strings rather than null, so reading them before they
        /// are set gives "".
        /// </summary>
        private string name = "";                               // マテリアル名
        private string shading = "";                            // シェーダー名
        /// <summary>
        /// These four colour defaults apply whenever a material never sets the matching property.
        /// </summary>
        private Color diffuse = new Color(1, 1, 1, 1);          // diffuse
        private Color ambient = new Color(0.5f, 0.5f, 0.5f, 0.5f);// ambient
        private Color emissive = new Color(0, 0, 0, 0);         // emissive
        private Color specular = new Color(0, 0, 0, 0);         // specular
        /// <summary>
        /// Alpha is a separate float; nothing in this class links it to the colour values.
        /// </summary>
        private float alpha = 1;                                // alpha
        /// <summary>
        /// Specular power defaults to 128.
        /// </summary>
        private float power = 128;                              // power

        //---------------------------------------------------------
        /// <summary>
        /// コンストラクタ
        /// </summary>
        //---------------------------------------------------------
        public Material() { }

        //---------------------------------------------------------
        /// <summary>
        /// マテリアル名
        /// </summary>
        //---------------------------------------------------------
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        //---------------------------------------------------------
        /// <summary>
        /// シェーダ名
        /// </summary>
        //---------------------------------------------------------
        public string Shading
        {
            get { return shading; }
            set { shading = value; }
        }

        //---------------------------------------------------------
        /// <summary>
        /// 拡散光
        /// </summary>
        //---------------------------------------------------------
        public Color Diffuse
        {
            // Stores the value as given; none of these setters check ranges, so for example Alpha
            // accepts values outside 0 to 1.
            get { return diffuse; }
            set { diffuse = value; }
        }

        //---------------------------------------------------------
        /// <summary>
        /// 周辺光
        /// </summary>
        //---------------------------------------------------------
        public Color Ambient
        {
            get { return ambient; }
            set { ambient = value; }
        }

        //---------------------------------------------------------
        /// <summary>
        /// 自己照明色
        /// </summary>
        //---------------------------------------------------------
        public Color Emissive
        {
            get { return emissive; }
            set { emissive = value; }
        }

        //---------------------------------------------------------
        /// <summary>
        /// スペキュラ色
        /// </summary>
        //---------------------------------------------------------
        public Color Specular
        {
            get { return specular; }
            set { specular = value; }
        }

        //---------------------------------------------------------
        /// <summary>
        /// 透過率
        /// </summary>
        //---------------------------------------------------------
        public float Alpha
        {
            get { return alpha; }
            set { alpha = value; }
        }

        //---------------------------------------------------------
        /// <summary>
        /// スペキュラ強度
        /// </summary>
        //---------------------------------------------------------
        public float Power
        {
            get { return power; }
            set { power = value; }
        }

    }
}
