/*
 * Collects export settings through write-only properties, then Export turns a TellaLor model into
 * an FBX scene and writes it to a file. Export runs in a fixed order: materials, then the textures
 * faces use, then the node tree through CreateNode, then skin clusters, then one take per selected
 * animation (or one merged take) filled by AddCurves. The constructor calls InitFbx to create the
 * SDK manager, the scene and the lookup tables that these steps share. Dispose and the finalizer
 * call DestroyFbx, which drops those references.
 */
using System;
using System.Collections.Generic;
using fbxsdk_2006_11_1;
using TellaLor.Math;
using TellaLor.Scene;

namespace HtFbx
{
    /// <summary>
    /// The numeric value of each member indexes exportFormatDescList and exportFormatExtList, so
    /// members must stay in the same order as those arrays.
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
        /// Parallel to ExportFormat (nine entries); Export passes the selected entry to
        /// KFbxExporter as the format name, so the text must stay as is.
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
        /// File filter patterns in the same order as the descriptions; the five FBX variants share
        /// one extension.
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
        /// <summary>
        /// When true, exportAnimList is ignored and every animation is exported.
        /// </summary>
        bool		exportAllAnimation	= true;
        /// <summary>
        /// When true, the selected animations are laid end to end in a single take instead of one
        /// take each.
        /// </summary>
        bool		exportOneAnimation	= false;
        /// <summary>
        /// Padding frames placed before and after each animation in the merged take.
        /// </summary>
        int			oneAnimationBeginDummyFrame = 2;
        int			oneAnimationEndDummyFrame = 2;
        string		exportOneAnimationName = "";
        /// <summary>
        /// Names added through AddExportAnimationName; read only when exportAllAnimation is false.
        /// </summary>
        List<string> exportAnimList = new List<string>();

        /// <summary>
        /// First frame of every separate take and the starting frame of the merged take.
        /// </summary>
        float		startFrame	= 0;

        ExportFormat	exportFormat = ExportFormat.FBX_BINARY;
        /// <summary>
        /// Passed to the writer only when the format is FBX_ENCRYPTED; other formats get null.
        /// </summary>
        string	  password = "";

        /// <summary>
        /// FBX handles; InitFbx creates them and DestroyFbx releases them.
        /// </summary>
        KFbxSdkManager	sdk = null;
        KFbxScene	scene = null;
        /// <summary>
        /// Maps each model node to its FBX node; CreateNode fills it, and the cluster pass and
        /// AddCurves look nodes up in it.
        /// </summary>
        std.NodeTable	nodeTablePtr = null;
        /// <summary>
        /// Collects the FBX nodes that CreateNode gives a skeleton attribute.
        /// </summary>
        std.SkeletonList	skeltonListPtr = null;
        /// <summary>
        /// Filled in model.MaterialList order, so a face's Material index picks the matching Phong
        /// surface.
        /// </summary>
        std.MaterialList	materialListPtr = null;
        /// <summary>
        /// Keyed by model texture index and holding only exported textures, so lookups for other
        /// indices find nothing.
        /// </summary>
        std.TextureList textureListPtr = null;
        /// <summary>
        /// Texture index to the number of faces whose first texture slot names it.
        /// </summary>
        std.TextureRefCountList textureRefCountListPtr = null;

        /// <summary>
        /// Set by Export from the sizes of the material and texture tables.
        /// </summary>
        int materialCount = 0;
        int textureCount = 0;

        public unsafe FbxExporter()
        {
            sdk = null;
            scene = null;

            exportAnimList = new List<string>();

            // Export uses scene and the tables without null checks, so they are created here
            // rather than on first use.
            InitFbx();
        }

        ~FbxExporter()
        {
            // Runs only if Dispose was not called, since Dispose suppresses finalization.
            DestroyFbx();
        }

        public void AddExportAnimationName(string animName)
        {
            // Duplicates are ignored; matching is the list's default ordinal, case-sensitive
            // string comparison.
            if (!exportAnimList.Contains(animName))	{
                exportAnimList.Add(animName);
            }
        }

        /// <summary>
        /// Settings are write-only and unchecked; each value is read as given when Export runs.
        /// </summary>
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

        public static IList<string> FormatDescriptionList
        {
            // Returns a read-only view in ExportFormat order, so a list index can be cast straight
            // to ExportFormat.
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

        /// <summary>
        /// Builds the FBX scene from the model (nodes, meshes, materials, textures, skins and the
        /// chosen animations) and writes it to SaveFilePath in the chosen format.
        /// </summary>
        public void Export()
        {
            // Materials are converted first because CreateNode indexes materialListPtr by each
            // face's Material value.
            foreach (Material mat in model.MaterialList) {
                KFbxSurfacePhong phong = new KFbxSurfacePhong();
                phong.Name = mat.Name;
                phong.ShadingModel = mat.Shading;
                // Colors become four doubles in r, g, b, a order.
                phong.Diffuse = ToArray(mat.Diffuse);
                phong.Ambient = ToArray(mat.Ambient);
                phong.Emissive = ToArray(mat.Emissive);
                phong.Specular = ToArray(mat.Specular);
                phong.Shininess = mat.Power;
                phong.Alpha = mat.Alpha;
                scene.Materials.Add(phong);
                materialListPtr.Add(phong);
            }
            materialCount = materialListPtr.Count;

            // Only textures that a polygon uses and that name a file are exported.
            foreach (ModelNode node in model.NodeList) {
                if (node.Mesh != null) {
                    // Only the first texture slot is counted, so every face needs at least one
                    // entry in TextureList.
                    foreach (Face face in node.Mesh.FaceList) {
                        int tex = face.TextureList[0];
                        // A negative index means the face has no texture.
                        if (tex >= 0) {
                            int count;
                            // TryGetValue leaves count at 0 on a miss, so the first use stores 1;
                            // three faces naming texture 2 give a count of 3.
                            textureRefCountListPtr.TryGetValue(tex, out count);
                            textureRefCountListPtr[tex] = count + 1;
                        }
                    }
                }
            }
            for (int i = 0; i < model.TextureList.Count; i++) {
                Texture tex = model.TextureList[i];
                // A texture is exported only if some face uses it and it has a file name; faces
                // using a skipped texture end up with a null texture.
                if (textureRefCountListPtr.ContainsKey(i) && !string.IsNullOrEmpty(tex.FileName)) {
                    KFbxTexture fbxTex = new KFbxTexture();
                    fbxTex.Name = tex.Name;
                    fbxTex.FileName = tex.FileName;
                    scene.Textures.Add(fbxTex);
                    textureListPtr[i] = fbxTex;
                }
            }
            textureCount = textureListPtr.Count;

            // The model root itself is not exported; its children hang under the scene root and
            // CreateNode recurses through their subtrees.
            foreach (Node child in model.Root.Children) {
                scene.RootNode.Children.Add(CreateNode(child));
            }

            // Clusters link to other nodes, so they are made once every node exists.
            foreach (KeyValuePair<Node, KFbxNode> pair in nodeTablePtr) {
                if (pair.Key.Mesh != null && pair.Key.Mesh.SkinDeform != null) {
                    foreach (NodeSkinWeight weight in pair.Key.Mesh.SkinDeform.NodeWeightList) {
                        KFbxCluster cluster = new KFbxCluster();
                        // Every influencing node must belong to the exported tree, since it is
                        // looked up in the node table.
                        cluster.Link = nodeTablePtr[weight.Node];
                        foreach (SkinWeight w in weight.WeightList) {
                            cluster.Indices.Add(w.index);
                            cluster.Weights.Add(w.weight);
                        }
                        // The mesh node's global transform and the influencing node's global
                        // transform are stored at export time.
                        cluster.TransformMatrix = ToArray(pair.Key.GlobalTransform);
                        cluster.TransformLinkMatrix = ToArray(weight.Node.GlobalTransform);
                        ((KFbxMesh)pair.Value.Attribute).Clusters.Add(cluster);
                    }
                }
            }

            KFbxTake oneTake = null;
            // frame tracks the end of the merged take; with startFrame 0, padding 2 and 2, and
            // animations of 10 and 5 frames, curves start at 2 and 16 and Stop ends at 23.
            float frame = startFrame;
            if (exportOneAnimation) {
                oneTake = new KFbxTake(exportOneAnimationName);
                oneTake.Start = startFrame;
                scene.Takes.Add(oneTake);
            }
            foreach (ModelAnimation anim in model.ModelAnimationList) {
                if (!exportAllAnimation && !exportAnimList.Contains(anim.Name)) {
                    continue;
                }
                // Makes this animation current so each node's NodeAnimation, which AddCurves
                // reads, belongs to it; it must run before AddCurves.
                anim.SetAnimation();
                if (exportOneAnimation) {
                    // The animations follow each other in one take, each between its padding
                    // frames.
                    frame += oneAnimationBeginDummyFrame;
                    AddCurves(oneTake, frame);
                    frame += anim.AnimationTime + oneAnimationEndDummyFrame;
                    oneTake.Stop = frame;
                } else {
                    // Each separate take starts at startFrame and lasts the animation's length.
                    KFbxTake take = new KFbxTake(anim.Name);
                    take.Start = startFrame;
                    take.Stop = startFrame + anim.AnimationTime;
                    AddCurves(take, startFrame);
                    scene.Takes.Add(take);
                }
            }

            // The cast picks the description matching the format.
            KFbxExporter exporter = new KFbxExporter(exportFormatDescList[(int)exportFormat],
                exportFormat == ExportFormat.FBX_ENCRYPTED ? password : null);
            // A failed write becomes an exception naming the target path.
            if (!exporter.Export(saveFilePath, scene)) {
                throw new Exception("Export Error : " + saveFilePath);
            }
        }

        /// <summary>
        /// Makes the FBX node of node and its subtree: a mesh for a node with one, a skeleton
        /// otherwise.
        /// </summary>
        KFbxNode CreateNode(Node node)
        {
            KFbxNode fbxNode = new KFbxNode(node.Name);
            // The node's local transform is written, with rotation converted from radians to
            // degrees.
            Transform tran = node.LocalTransform;
            fbxNode.Translation = ToArray(tran.Translate);
            fbxNode.Rotation = ToDegreeArray(tran.Rotate);
            fbxNode.Scaling = ToArray(tran.Scale);
            fbxNode.Visibility = node.Visible;
            // Registered before the children are built, so the table holds every node of the
            // subtree once recursion ends.
            nodeTablePtr.Add(node, fbxNode);

            if (node.Mesh != null) {
                KFbxMesh mesh = new KFbxMesh();
                // Model vertices become control points in order, so face vertex indices keep
                // pointing at the same vertices.
                foreach (Vector3 v in node.Mesh.VertexList) {
                    mesh.ControlPoints.Add(ToArray(v));
                }
                foreach (Face face in node.Mesh.FaceList) {
                    KFbxPolygon polygon = new KFbxPolygon();
                    polygon.Vertices.AddRange(face.VertexIndexList);
                    // UVs are stored per polygon as they appear in the face.
                    foreach (Vector2 uv in face.UvList) {
                        polygon.UVs.Add(new double[] { uv.x, uv.y });
                    }
                    polygon.Material = materialListPtr[face.Material];
                    KFbxTexture tex;
                    // Leaves tex null when the first texture slot is negative or the texture was
                    // not exported.
                    textureListPtr.TryGetValue(face.TextureList[0], out tex);
                    polygon.Texture = tex;
                    mesh.Polygons.Add(polygon);
                }
                fbxNode.Attribute = mesh;
            } else {
                // Every node without a mesh becomes a skeleton node.
                fbxNode.Attribute = new KFbxSkeleton();
                skeltonListPtr.Add(fbxNode);
            }

            // Recursion depth equals the depth of the node tree.
            foreach (Node child in node.Children) {
                fbxNode.Children.Add(CreateNode(child));
            }
            return fbxNode;
        }

        /// <summary>
        /// Adds the keys of every node's current NodeAnimation to the take, shifted by offset
        /// frames; rotations in degrees, visibility as 1 or 0.
        /// </summary>
        void AddCurves(KFbxTake take, float offset)
        {
            // Nodes with no current animation are skipped; every other node must have been created
            // by CreateNode, since it is looked up in the node table.
            foreach (ModelNode node in model.NodeList) {
                NodeAnimation na = node.NodeAnimation;
                if (na == null) {
                    continue;
                }
                KFbxNodeCurves curves = take.GetNodeCurves(nodeTablePtr[node]);
                AddKeys(curves.Translation, na.TranslateKeyList, offset, false);
                AddKeys(curves.Rotation, na.RotateKeyList, offset, true);
                AddKeys(curves.Scaling, na.ScaleKeyList, offset, false);
                foreach (BoolKey key in na.VisibilityKeyList) {
                    // Visibility keys are shifted like the others; true becomes 1 and false
                    // becomes 0.
                    curves.Visibility.AddKey(offset + key.time, key.value ? 1 : 0);
                }
            }
        }

        /// <summary>
        /// Adds each key to the x, y and z curves at offset plus key time, so a key at 3 with
        /// offset 16 lands on frame 19; when degree is true, radians become degrees.
        /// </summary>
        static void AddKeys(KFbxCurve[] curves, IList<VectorKey> keys, float offset, bool degree)
        {
            foreach (VectorKey key in keys) {
                double[] v = degree ? ToDegreeArray(key.value) : ToArray(key.value);
                for (int i = 0; i < 3; i++) {
                    curves[i].AddKey(offset + key.time, v[i]);
                }
            }
        }

        void InitFbx()
        {
            sdk = new KFbxSdkManager();
            // The scene comes from the SDK manager, so the manager must exist first.
            scene = sdk.CreateScene();
            nodeTablePtr = new std.NodeTable();
            skeltonListPtr = new std.SkeletonList();
            materialListPtr = new std.MaterialList();
            textureListPtr = new std.TextureList();
            textureRefCountListPtr = new std.TextureRefCountList();
        }

        /// <summary>
        /// Safe to call more than once.
        /// </summary>
        void DestroyFbx()
        {
            // Only references are dropped and nothing else runs; Export must not be called after
            // this, because scene and the tables are null.
            sdk = null;
            scene = null;
            nodeTablePtr = null;
            skeltonListPtr = null;
            materialListPtr = null;
            textureListPtr = null;
            textureRefCountListPtr = null;
        }

        static double[] ToArray(Vector3 v)
        {
            return new double[] { v.x, v.y, v.z };
        }

        /// <summary>
        /// A rotation in radians as degrees, which FBX nodes and curves take.
        /// </summary>
        static double[] ToDegreeArray(Vector3 rad)
        {
            return new double[] { Util.RadToDegree(rad.x), Util.RadToDegree(rad.y), Util.RadToDegree(rad.z) };
        }

        /// <summary>
        /// Four components in r, g, b, a order, matching the material color fields.
        /// </summary>
        static double[] ToArray(Color c)
        {
            return new double[] { c.r, c.g, c.b, c.a };
        }

        /// <summary>
        /// Sixteen entries, row by row: m11 to m14 first, m41 to m44 last.
        /// </summary>
        static double[] ToArray(Matrix44 m)
        {
            return new double[] { m.m11, m.m12, m.m13, m.m14, m.m21, m.m22, m.m23, m.m24,
                                  m.m31, m.m32, m.m33, m.m34, m.m41, m.m42, m.m43, m.m44 };
        }

        #region internals
        protected virtual void Dispose(bool disposing)
        {
            // Both branches call DestroyFbx, so cleanup is the same whether called from Dispose or
            // from the finalizer.
            if (disposing == true) {
                DestroyFbx();
            } else {
                DestroyFbx();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Cleanup has already run, so the finalizer is not needed.
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
