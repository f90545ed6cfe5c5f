using System;
using System.Collections.Generic;
using fbxsdk_2006_11_1;
using TellaLor.Math;
using TellaLor.Scene;
using TellaLor.Scene.Mesh;
using TellaLor.Scene.Animation;
using TellaLor.Scene.Object;
using TellaLor.Scene.Material;

namespace HtFbx
{
    /// <summary>
    /// Member order matters: the value indexes exportFormatDescList and exportFormatExtList, so
    /// adding or reordering a member must be mirrored in both arrays.
    /// </summary>
    public enum ExportFormat
    {
        FBX_BINARY,
        FBX_ASCII,
        FBX_ENCRYPTED,
        FBX_BINARY_5  ,
        FBX_ASCII_5   ,
        DXF,
        TS_3DS,
        OBJ,
        DAE,
    };

    public partial class FbxExporter : IDisposable
    {
        /// <summary>
        /// Parallel to exportFormatExtList and ExportFormat; the entry at index i describes format
        /// i.
        /// </summary>
        static string[] exportFormatDescList = new string[] {
            "FBX binary (*.fbx)",
            "FBX ascii (*.fbx)",
            "FBX encrypted (*.fbx)",
            "FBX 5.0 binary (*.fbx)",
            "FBX 5.0 ascii (*.fbx)",
            "Autocad DXF (*.dxf)",
            "3D Studio 3DS (*.3ds)",
            "Alias OBJ (*.obj)",
            "Collada DAE (*.dae)",
        };

        /// <summary>
        /// Several FBX variants share "*.fbx", so the extension alone cannot identify the format.
        /// </summary>
        static string[] exportFormatExtList = new string[] {
            "*.fbx",
            "*.fbx",
            "*.fbx",
            "*.fbx",
            "*.fbx",
            "*.dxf",
            "*.3ds",
            "*.obj",
            "*.dae",
        };

        string	  saveFilePath = "";
        TellaLor.Scene.Model	model = null;
        bool		exportAllAnimation	= true;
        bool		exportOneAnimation	= false;
        /// <summary>
        /// Padding frames added before the single exported animation; default 2.
        /// </summary>
        int			oneAnimationBeginDummyFrame = 2;
        /// <summary>
        /// Padding frames added after the single exported animation; default 2.
        /// </summary>
        int			oneAnimationEndDummyFrame = 2;
        string		exportOneAnimationName = "";
        /// <summary>
        /// Holds unique names only; AddExportAnimationName skips duplicates.
        /// </summary>
        List<string> exportAnimList = new List<string>();

        float		startFrame	= 0;

        ExportFormat	exportFormat = ExportFormat.FBX_BINARY;
        string	  password = "";

        /// <summary>
        /// Native FBX handles; InitFbx creates them and DestroyFbx releases them.
        /// </summary>
        unsafe KFbxSdkManager*	sdk = null;
        unsafe KFbxScene*	scene = null;
        unsafe std.NodeTable*	nodeTablePtr = null;
        unsafe std.SkeletonList*	skeltonListPtr = null;
        unsafe std.MaterialList*	materialListPtr = null;
        unsafe std.TextureList* textureListPtr = null;
        unsafe std.TextureRefCountList* textureRefCountListPtr = null;

        int materialCount = 0;
        int textureCount = 0;

        public unsafe FbxExporter()
        {
            sdk = null;
            scene = null;

            exportAnimList = new List<string>();

            InitFbx();
        }

        /// <summary>
        /// Runs DestroyFbx when Dispose was never called, so native resources are still released.
        /// </summary>
        ~FbxExporter()
        {
            DestroyFbx();
        }

        /// <summary>
        /// Ignores a name already in the list, so the same animation is never exported twice.
        /// </summary>
        public void AddExportAnimationName(string animName)
        {
            if (!exportAnimList.Contains(animName))	{
                exportAnimList.Add(animName);
            }
        }

        public string SaveFilePath
        {
            set
            {
                saveFilePath = value;
            }
        }

        public Model Model
        {
            set
            {
                model = value;
            }
        }

        public bool ExportAllAnimation
        {
            set
            {
                exportAllAnimation = value;
            }
        }

        public bool ExportOneAnimation
        {
            set
            {
                exportOneAnimation = value;
            }
        }

        public int OneAnimationBeginDummyFrame
        {
            set
            {
                oneAnimationBeginDummyFrame = value;
            }
        }

        public int OneAnimationEndDummyFrame
        {
            set
            {
                oneAnimationEndDummyFrame = value;
            }
        }

        public string ExportOneAnimaitonName
        {
            set
            {
                exportOneAnimationName = value;
            }
        }

        public float StartFrame
        {
            set
            {
                startFrame = value;
            }
        }

        /// <summary>
        /// Read-only view; callers cannot change the shared static array.
        /// </summary>
        public static IList<string> FormatDescriptionList
        {
            get { return Array.AsReadOnly(exportFormatDescList); }
        }

        public static IList<string> FormatExtensionList
        {
            get { return Array.AsReadOnly(exportFormatExtList); }
        }

        public ExportFormat Format
        {
            set
            {
                exportFormat = value;
            }
        }

        public string Password
        {
            set
            {
                password = value;
            }
        }

        #region internals
        /// <summary>
        /// Both branches call DestroyFbx, so explicit disposal and finalization free the same
        /// native resources.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing == true) {
                DestroyFbx();
            } else {
                DestroyFbx();
            }
        }

        public void Dispose()
        {
            // Dispose(true) followed by SuppressFinalize keeps the finalizer from calling
            // DestroyFbx a second time.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
