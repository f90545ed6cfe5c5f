/*
 * Builds a TellaLor.Scene.Model from an MKIFile's skeleton and polygon list, taking the geometry
 * from an MQOFile and, when an MKMFile is given, turning its motions into model animations.
 * CreateModel resets the per-call state and loads the MQO. LoadMKI then creates locate and bone
 * nodes in nodeTable, links them into a hierarchy and creates mesh nodes. Those mesh nodes wait in
 * linkQueueList and are attached last, after their vertices are moved into the parent's local
 * space. LoadMKM reads the finished node set and the selection groups that LoadMKI recorded. With
 * Bake set, CreateNodeAnimation writes one key per frame using Hermite or Squad interpolation. If
 * RemoveLocate is set, RemoveMKILocateNode replaces the result with a second model in which each
 * locate's translation is merged into the bone below it.
 */
using System;
using System.Collections.Generic;

using System.Collections.ObjectModel;

namespace TellaLor.File
{
    /// <summary>
    /// Option setters are write-only and are read only inside CreateModel, so they must be set
    /// before that call. Per-call state stays in the fields until the next CreateModel call resets
    /// it.
    /// </summary>
    public class MikotoConverter
    {
        /// <summary>
        /// Only stores the MKI data; nothing is loaded until CreateModel runs.
        /// </summary>
        public MikotoConverter(MKIFile mki)
        {
            this.mki = mki;
        }

        /// <summary>
        /// Optional: when left null, CreateModel adds no animations.
        /// </summary>
        public MKMFile Mkm
        {
            set { this.mkm = value; }
        }

        /// <summary>
        /// When empty at CreateModel time, a path is built from mki.WorkDir and the character name
        /// and written back here, so later calls reuse it.
        /// </summary>
        public string MQOFileName
        {
            set { this.mqoFileName = value; }
        }

        /// <summary>
        /// When true, static polygon meshes get a skin deform that binds every vertex to their
        /// coordinate node with weight 1, and they hang under model.Root instead of under that
        /// node.
        /// </summary>
        public bool AllSkin
        {
            set { this.allSkin = value; }
        }

        /// <summary>
        /// When true, CreateNodeAnimation writes a key for every integer frame between source keys;
        /// otherwise only the source keys plus one closing key are written.
        /// </summary>
        public bool Bake
        {
            set { this.bake = value; }
        }

        /// <summary>
        /// Only affects baked looped motions: adds a key at endFrame + 1 and makes AnimationTime
        /// endFrame + 1 instead of endFrame.
        /// </summary>
        public bool LoopAddFrame
        {
            set { this.loopAddFrame = value; }
        }

        /// <summary>
        /// When true, CreateModel returns the output of RemoveMKILocateNode instead of the directly
        /// built model.
        /// </summary>
        public bool RemoveLocate
        {
            set { this.removeLocate = value; }
        }

        /// <summary>
        /// Read only by RemoveMKILocateNode: when false, a childless locate node that is not
        /// directly under the root keeps its own node; when true, it is dropped.
        /// </summary>
        public bool RemoveLowest
        {
            set { this.removeLowest = value; }
        }

        
        /// <summary>
        /// Source of the skeleton, polygons and work directory; required by every stage.
        /// </summary>
        private MKIFile mki;
        private MKMFile mkm;

        /// <summary>
        /// Model, MQO data and its converter are rebuilt by each CreateModel call; the converter
        /// creates every mesh, material and texture.
        /// </summary>
        private TellaLor.Scene.Model model;
        private MQOFile mqo;
        private MQOConverter mqoConv;

        private bool allSkin = false;
        private bool bake = false;
        private bool loopAddFrame = false;
        private bool removeLocate = false;
        private bool removeLowest = false;

        /// <summary>
        /// Selection groups created in LoadMKIPolygon and looked up by name in LoadMKM for string
        /// motions.
        /// </summary>
        private List<MKISelection> selectionList = new List<MKISelection>();
        /// <summary>
        /// Mesh nodes waiting to be attached; attachment is deferred until the whole hierarchy
        /// exists so each parent's GlobalTransform is final.
        /// </summary>
        private List<NodeLinkQueue> linkQueueList = new List<NodeLinkQueue>();
        /// <summary>
        /// Name-to-node map of locate and bone nodes only; Dictionary.Add throws on a repeated
        /// name, including a bone that shares a locate's name.
        /// </summary>
        private Dictionary<String, TellaLor.Scene.ModelNode> nodeTable = new Dictionary<String, TellaLor.Scene.ModelNode>();

        private string mqoFileName = "";


        /// <summary>
        /// Order matters: the MQO must be loaded before LoadMKI, which creates meshes through
        /// mqoConv. LoadMKM needs the finished node list and selection groups. RemoveMKILocateNode
        /// copies nodes and animations, so it runs last.
        /// </summary>
        public TellaLor.Scene.Model CreateModel()
        {
            // 初期化
            this.selectionList = new List<MKISelection>();
            this.linkQueueList = new List<NodeLinkQueue>();
            this.nodeTable = new Dictionary<String, TellaLor.Scene.ModelNode>();

            // Together with the collection resets above, this keeps nodes and groups from a
            // previous call out of the new model.
            this.model = new TellaLor.Scene.Model();
            this.mqo = null;
            this.mqoConv = null;

            // MQOを読み込む
            if (String.IsNullOrEmpty(mqoFileName))
            {
                // The field is assigned, not a local, so the derived path also applies to every
                // later call.
                this.mqoFileName = System.IO.Path.Combine(this.mki.WorkDir, this.mki.Character.name);
            }
            this.mqo = new MQOFile();
            this.mqo.Load(this.mqoFileName);
            this.mqoConv = new MQOConverter(this.mqo);

            // MKIを読み込む
            this.LoadMKI();

            // MKMを読み込む
            if (this.mkm != null)
            {
                this.LoadMKM();
            }

            // MKI Locate Nodeを除去する
            if (this.removeLocate)
            {
                // this.model is replaced, so the returned model and any later read of the field
                // see the merged hierarchy.
                this.model = this.RemoveMKILocateNode();
            }

            return this.model;
        }


        #region MKIロード
        /// <summary>
        /// Works in stages: locate nodes, bone nodes, parent links, root attachment, materials,
        /// meshes, then the deferred mesh attachment. Parent links need every named node to exist
        /// first, which is why node creation and linking are separate loops.
        /// </summary>
        private void LoadMKI()
        {
            MKICharacter ch = mki.Character;
            MKISkelton skel = ch.skelton;

            #region LocateのNode作製
            // A locate node carries only a translation (spos) and unit scale; its rotation is left
            // as the Transform default.
            foreach (MKILocate locate in skel.locateList)
            {
                TellaLor.Scene.ModelNode node = model.CreateNode();
                node.Name = locate.name;

                // Throws on a duplicate name, so locate names must be unique.
                nodeTable.Add(locate.name, node);

                TellaLor.Scene.Transform tran = new TellaLor.Scene.Transform();
                tran.Translate = locate.spos;
                tran.Scale = new TellaLor.Math.Vector3(1.0f, 1.0f, 1.0f);
                node.LocalTransform = tran;
            }
            #endregion

            #region BoneのNode作製
            // A bone node carries only a rotation; its translation is zero because its position
            // comes from the start locate it will be parented to.
            foreach (MKIBone bone in skel.boneList)
            {
                TellaLor.Scene.ModelNode node = model.CreateNode();
                node.Name = bone.name;

                nodeTable.Add(bone.name, node);

                // Finds the bone's start locate; when that locate names a coordinate bone, that
                // bone's srot becomes the reference rotation. If no coordinate bone matches, the
                // reference stays a new Quaternion(). The break leaves the search when the start
                // locate has an empty coordinate. With several matching bones, the last one wins.
                TellaLor.Math.Quaternion boneSrot = bone.srot;
                TellaLor.Math.Quaternion locateCoordSrot = new TellaLor.Math.Quaternion();

                foreach (MKILocate locate in skel.locateList)
                {
                    if (locate.name == bone.start)
                    {
                        if (locate.coordinate == "")
                        {
                            break;
                        }

                        foreach (MKIBone coordBone in skel.boneList)
                        {
                            if (coordBone.name == locate.coordinate)
                            {
                                locateCoordSrot = coordBone.srot;
                            }
                        }
                    }
                }

                TellaLor.Math.Matrix44 srotMat = boneSrot.ToMatrix44();
                TellaLor.Math.Matrix44 lcsMat = locateCoordSrot.ToMatrix44();
                // Expresses the bone's rotation relative to the reference: the inverse of the
                // reference matrix times the bone's own srot matrix. The product is transposed
                // before being decomposed into XYZ Euler angles.
                TellaLor.Math.Matrix44 resultMat = lcsMat.Inverse * srotMat;
                TellaLor.Math.Matrix44 tpResultMat = resultMat.Transpose;

                TellaLor.Math.Vector3 scale;
                TellaLor.Math.Vector3 rot;
                TellaLor.Math.Vector3 shear;

                // Only the rotation is kept; the decomposed scale and shear are discarded and
                // scale is forced to 1.
                tpResultMat.Decompose(out scale, out rot, TellaLor.Math.RotationOrder.XYZ, out shear);

                TellaLor.Scene.Transform tran = new TellaLor.Scene.Transform();
                tran.Translate = new TellaLor.Math.Vector3();
                tran.Rotate = rot;
                tran.Scale = new TellaLor.Math.Vector3(1.0f, 1.0f, 1.0f);
                node.LocalTransform = tran;
            }
            #endregion

            #region Node階層作製
            // A locate with a non-empty coordinate becomes a child of the node of that name, which
            // can be a bone or a locate; an unknown name throws. Locates with an empty coordinate
            // stay parentless here.
            foreach (MKILocate locate in skel.locateList)
            {
                TellaLor.Scene.Node mnode = nodeTable[locate.name];
                if (locate.coordinate != "")
                {
                    if (nodeTable.ContainsKey(locate.coordinate) == false)
                    {
                        throw new Exception("Node Connection Error : " + locate.name);
                    }
                    TellaLor.Scene.Node parent = nodeTable[locate.coordinate];
                    parent.AddChild(mnode);
                }
            }

            // Every bone becomes a child of its start node; there is no empty case, so a missing
            // start name always throws.
            foreach (MKIBone bone in skel.boneList)
            {
                TellaLor.Scene.Node mnode = nodeTable[bone.name];

                if (nodeTable.ContainsKey(bone.start) == false)
                {
                    throw new Exception("Node Connection Error : " + bone.name);
                }
                TellaLor.Scene.Node parent = nodeTable[bone.start];
                parent.AddChild(mnode);
            }
            #endregion

            #region TellaLor.Scene.Rootの作製
            // At this point NodeList holds only locate and bone nodes, so only skeleton roots are
            // attached to model.Root; mesh nodes are created afterwards.
            foreach (TellaLor.Scene.Node node in model.NodeList)
            {
                if (node.Parent == null)
                {
                    model.Root.AddChild(node);
                }
            }
            #endregion

            #region Material同期
            // Materials and textures are built into the model before any mesh is created.
            this.mqoConv.BuildMaterialList(this.model);
            this.mqoConv.BuildTextureList(this.model);
            #endregion

            #region MKIPolygonに関するMeshの作製
            // A polygon whose deform has no name is static and handled by LoadMKIPolygon; any
            // other polygon is treated as a skinned mesh.
            foreach (TellaLor.File.MKIPolygon polygon in ch.polygonList)
            {
                MikotoObjectName mname = new MikotoObjectName(polygon.name);

                if (String.IsNullOrEmpty(polygon.deform.name))
                {
                    // Static
                    this.LoadMKIPolygon(polygon);
                }
                else
                {
                    // A skinned polygon's MQO object is searched with effecter "bdef" first, then
                    // "sdef"; if neither exists, an exception is thrown.
                    mname.Effecter = "bdef";
                    int oi = MikotoObjectName.FindMQObject(this.mqo.ObjectList, mname);
                    if (oi == -1)
                    {
                        mname.Effecter = "sdef";
                        oi = MikotoObjectName.FindMQObject(this.mqo.ObjectList, mname);
                    }
                    if (oi == -1)
                    {
                        throw new Exception("MQObject Not Found : " + polygon.name);
                    }

                    MQObject mobj = this.mqo.ObjectList[oi];
                    // LongName is taken from the real MQO object name; CreateMeshNode falls back
                    // to the object name if SafeLongName is empty.
                    mname.LongName = mobj.name;
                    TellaLor.Scene.ModelNode wmnode = this.CreateMeshNode(mobj.name, mname.SafeLongName);
                    TellaLor.Scene.Mesh wmesh = wmnode.Mesh;

                    // Weights come from the polygon's deform. The node is queued with the model
                    // itself as parent, which the link loop below uses to skip the vertex
                    // transform.
                    wmesh.SkinDeform = this.CreateSkinDeform(wmesh, polygon.deform);
                    this.linkQueueList.Add(new NodeLinkQueue(this.model, wmnode));
                }
            }

            // リンクキューを処理する = Scene.ModelNodeをそれぞれの親に接続する
            foreach (NodeLinkQueue lq in this.linkQueueList)
            {
                // For every parent other than the model, mesh vertices are multiplied by the
                // inverse of the parent's global transform, so world-space MQO vertices become
                // local to that parent. This includes model.Root for AllSkin meshes. Skinned
                // meshes queued under the model keep their vertices unchanged.
                if (lq.parent != this.model && lq.addNode.Mesh != null)
                {
                    lq.addNode.Mesh.Transform(lq.parent.GlobalTransform.Inverse);
                }
                lq.parent.AddChild(lq.addNode);
            }
            #endregion
        }

        // MKIPolygon => Mesh
        private void LoadMKIPolygon(TellaLor.File.MKIPolygon polygon)
        {
            // The object is looked up first with polygon.coordinate as the name's parent, then
            // with an empty parent. If both fail, a polygon named "default" is skipped silently
            // and any other name throws.
            TellaLor.File.MikotoObjectName name = new MikotoObjectName(polygon.name);
            name.Parent = polygon.coordinate;
            int oi = MikotoObjectName.FindMQObject(this.mqo.ObjectList, name);
            if (oi == -1)
            {
                name.Parent = "";
                oi = MikotoObjectName.FindMQObject(this.mqo.ObjectList, name);
            }
            if (oi == -1)
            {
                if (polygon.name == "default")
                {
                    return;
                }
                throw new Exception("MQObject Not Found : " + polygon.name);
            }

            TellaLor.Scene.ModelNode parent = null;

            // Checked only after a matching object was found, so a skipped "default" polygon never
            // needs a valid coordinate.
            if (nodeTable.ContainsKey(polygon.coordinate) == false)
            {
                throw new Exception("Plygon.Coordinate Node Not Found : " + polygon.coordinate);
            }
            parent = nodeTable[polygon.coordinate];

            MQObject mobj = this.mqo.ObjectList[oi];
            name.LongName = mobj.name;

            TellaLor.Scene.ModelNode mnode = this.CreateMeshNode(mobj.name, name.SafeLongName);

            // With AllSkin, the mesh follows its coordinate node through a one-node skin while
            // sitting under the root; otherwise it is a plain child of that node.
            if (this.allSkin)
            {
                mnode.Mesh.SkinDeform = this.CreateOneNodeSkinDeform(mnode.Mesh, parent);
                this.linkQueueList.Add(new NodeLinkQueue(this.model.Root, mnode));
            }
            else
            {
                this.linkQueueList.Add(new NodeLinkQueue(parent, mnode));
            }

            // If the name still carries a parent part after LongName was set, that parent object
            // is looked up. When its effecter is "select", this mesh joins the selection group of
            // its coordinate node.
            if (String.IsNullOrEmpty(name.Parent) == false)
            {
                MikotoObjectName pname = new MikotoObjectName(name.Parent);
                int pi = MikotoObjectName.FindMQObject(this.mqo.ObjectList, pname);
                if (pi != -1)
                {
                    MQObject pmobj = this.mqo.ObjectList[pi];
                    pname.LongName = pmobj.name;

                    if (pname.Effecter == "select")
                    {
                        MKISelection wms = null;
                        // One group per coordinate node; the first group whose SelectionNode has
                        // the coordinate's name is reused.
                        foreach (MKISelection ms in this.selectionList)
                        {
                            if (ms.SelectionNode.Name == polygon.coordinate)
                            {
                                wms = ms;
                                break;
                            }
                        }
                        // First polygon seen for this coordinate: a mesh node is built from the
                        // select object itself and becomes entry 0, named "default", of a new
                        // group. It is attached the same way as the polygon mesh.
                        if (wms == null)
                        {
                            TellaLor.Scene.ModelNode selnode = this.CreateMeshNode(pmobj.name, pname.SafeLongName);
                            if (this.allSkin)
                            {
                                selnode.Mesh.SkinDeform = this.CreateOneNodeSkinDeform(selnode.Mesh, parent);
                                this.linkQueueList.Add(new NodeLinkQueue(this.model.Root, selnode));
                            }
                            else
                            {
                                this.linkQueueList.Add(new NodeLinkQueue(parent, selnode));
                            }

                            wms = new MKISelection(pname.Name, parent, selnode);
                            this.selectionList.Add(wms);
                        }

                        // The polygon's name is the value that string motion keys in LoadMKM must
                        // match to make this mesh visible.
                        wms.AddSelectionNode(polygon.name, mnode);
                    }
                }
            }
        }
        #endregion

        #region モーションロード
        // MKMロード
        private void LoadMKM()
        {
            // A local table over every node now in the model, meshes included, so motions can
            // target any node by name; Dictionary.Add throws if two nodes share a name.
            Dictionary<String, TellaLor.Scene.ModelNode> nodeTable = new Dictionary<String, TellaLor.Scene.ModelNode>();
            foreach (TellaLor.Scene.ModelNode node in this.model.NodeList)
            {
                nodeTable.Add(node.Name, node);
            }

            foreach (TellaLor.File.MKMMotion m in this.mkm.MotionList)
            {
                TellaLor.Scene.ModelAnimation ma = new TellaLor.Scene.ModelAnimation(this.model);
                ma.Name = m.name;
                // AnimationTime matches the last key CreateNodeAnimation writes. For endFrame 60:
                // a looped motion gets 61, except when baked without LoopAddFrame, where it gets
                // 60; a non-looped motion gets 60.
                if (m.loop)
                {
                    if (this.bake && !this.loopAddFrame)
                    {
                        ma.AnimationTime = m.endFrame;
                    }
                    else
                    {
                        ma.AnimationTime = m.endFrame + 1;
                    }
                }
                else
                {
                    ma.AnimationTime = m.endFrame;
                }
                // Vector tracks and quaternion tracks are both stored in ma[node.Index], so a name
                // present in both lists keeps only the quaternion track assigned after it.
                foreach (TellaLor.File.MKMVector v in m.vectorMotionList)
                {
                    if (nodeTable.ContainsKey(v.name) == false)
                    {
                        throw new Exception("Unkown name:" + v.name);
                    }
                    else
                    {
                        TellaLor.Scene.NodeAnimation na = MikotoConverter.CreateNodeAnimation(v, m.endFrame, m.loop, this.bake, this.loopAddFrame);
                        TellaLor.Scene.ModelNode node = nodeTable[v.name];
                        ma[node.Index] = na;
                    }
                }
                foreach (TellaLor.File.MKMQuaternion q in m.quaternionMotionList)
                {
                    if (nodeTable.ContainsKey(q.name) == false)
                    {
                        throw new Exception("Unkown name:" + q.name);
                    }
                    else
                    {
                        TellaLor.Scene.NodeAnimation na = MikotoConverter.CreateNodeAnimation(q, m.endFrame, m.loop, this.bake, this.loopAddFrame);
                        TellaLor.Scene.ModelNode node = nodeTable[q.name];
                        ma[node.Index] = na;
                    }
                }
                // String tracks drive visibility inside a selection group found by SelectionName;
                // an unmatched name throws.
                foreach (TellaLor.File.MKMString s in m.stringMotionList)
                {
                    MKISelection ms = null;
                    foreach (MKISelection w in this.selectionList)
                    {
                        if (w.SelectionName == s.name)
                        {
                            ms = w;
                            break;
                        }
                    }
                    if (ms == null)
                    {
                        throw new Exception("Mostion String.name Not Found : " + s.name);
                    }
                    // One track per group member, in the same order as SelectionNameList, where
                    // index 0 is the default node.
                    TellaLor.Scene.NodeAnimation[] nas = new TellaLor.Scene.NodeAnimation[ms.SelectionList.Count];
                    int nas_size = nas.Length;
                    for (int i = 0; i < nas_size; i++)
                    {
                        nas[i] = new TellaLor.Scene.NodeAnimation();
                    }
                    
                    // At each key exactly one member is visible. For names [default, A, B] and key
                    // "B" at frame 10, the members get false, false, true at frame 10. An unknown
                    // string falls back to index 0. stringList is indexed with keyFrameList's
                    // count, so both lists are expected to have equal length.
                    int vsize = s.keyFrameList.Count;
                    for (int i = 0; i < vsize; i++)
                    {
                        String str = s.stringList[i];
                        int ii = -1;
                        for (int j = 0; j < nas_size; j++)
                        {
                            if (ms.SelectionNameList[j] == str)
                            {
                                ii = j;
                                break;
                            }
                        }
                        if (ii == -1)
                        {
                            ii = 0;
                        }
                        for (int j = 0; j < nas_size; j++)
                        {
                            if (j == ii)
                            {
                                nas[j].AddVisibilityKey(s.keyFrameList[i], true);
                            }
                            else
                            {
                                nas[j].AddVisibilityKey(s.keyFrameList[i], false);
                            }
                        }
                    }
                    // A looping motion repeats the first string's visibility at endFrame, not
                    // endFrame + 1 as the translate and rotate tracks do.
                    if (m.loop)
                    {
                        String str = s.stringList[0];
                        int ii = -1;
                        for (int j = 0; j < nas_size; j++)
                        {
                            if (ms.SelectionNameList[j] == str)
                            {
                                ii = j;
                                break;
                            }
                        }
                        if (ii == -1)
                        {
                            ii = 0;
                        }
                        for (int j = 0; j < nas_size; j++)
                        {
                            if (j == ii)
                            {
                                nas[j].AddVisibilityKey(m.endFrame, true);
                            }
                            else
                            {
                                nas[j].AddVisibilityKey(m.endFrame, false);
                            }
                        }
                    }

                    // Each member's track goes into the slot of that member node's index,
                    // replacing any vector or quaternion track set earlier for the same node.
                    for( int i = 0; i < nas_size; i++ )
                    {
                        int ii = ms.SelectionList[i].Index;
                        ma[ii] = nas[i];
                    }
                }

                // Each MKM motion becomes exactly one ModelAnimation on the model.
                this.model.AddModelAnimation(ma);
            }
        }

        /// <summary>
        /// Applies SumAnimRotElement to each axis, so the result is rot2 unwrapped to be near rot1.
        /// </summary>
        private static TellaLor.Math.Vector3 SumAnimRot(TellaLor.Math.Vector3 rot1, TellaLor.Math.Vector3 rot2)
        {
            return new TellaLor.Math.Vector3
                (SumAnimRotElement(rot1.x, rot2.x)
                , SumAnimRotElement(rot1.y, rot2.y)
                , SumAnimRotElement(rot1.z, rot2.z) );
        }

        /// <summary>
        /// Returns x2 shifted by whole turns until it lies within pi of x1, so consecutive Euler
        /// keys never jump by a full turn. Example: x1 = 3.0, x2 = -3.0 gives a difference of 6.0,
        /// which is more than pi, so x2 becomes about 3.283 and the difference is about -0.283. x1
        /// is only a reference and is not added in.
        /// </summary>
        private static float SumAnimRotElement(float x1, float x2)
        {
            const float pi = (float)System.Math.PI;
            const float twoPi = (float)(System.Math.PI * 2.0);
            if (x1 - x2 > pi)
            {
                x2 += twoPi;
                for (; x1 - x2 > pi; x2 += twoPi) ;
            }
            else if (x1 - x2 < -pi)
            {
                x2 -= twoPi;
                for (; x1 - x2 < -pi; x2 -= twoPi) ;
            }
            return x2;
        }

        /// <summary>
        /// Without baking, the source keys are copied, plus one closing key. With baking, every
        /// frame gets a key from cubic Hermite interpolation, where each tangent is the average of
        /// the neighbouring differences (Catmull-Rom style). Assumes keyFrameList and vectorList
        /// have the same count and at least one entry.
        /// </summary>
        private static TellaLor.Scene.NodeAnimation CreateNodeAnimation(TellaLor.File.MKMVector v, int endFrame, bool loop, bool bake, bool loopAddFrame)
        {
            TellaLor.Scene.NodeAnimation na = new TellaLor.Scene.NodeAnimation();

            int vsize = v.vectorList.Count;
            int vsize_m1 = vsize - 1;

            if (bake)
            {
                // ベイククソ野郎
                List<TellaLor.Math.Vector3> vl = new List<TellaLor.Math.Vector3>();
                // vl is padded so each segment i can read vl[ii - 1] through vl[ii + 2]. For a
                // loop, four copies are laid end to end and base_ii is the key count n. For n = 3,
                // segment 0 reads v2, v0, v1, v2, so the tangent wraps around the cycle.
                int base_ii = 0;
                if (loop)
                {
                    // ループするので、前後に普通に列挙
                    foreach (TellaLor.Math.Vector3 vec in v.vectorList)
                    {
                        vl.Add(vec);
                    }
                    foreach (TellaLor.Math.Vector3 vec in v.vectorList)
                    {
                        vl.Add(vec);
                    }
                    foreach (TellaLor.Math.Vector3 vec in v.vectorList)
                    {
                        vl.Add(vec);
                    }
                    foreach (TellaLor.Math.Vector3 vec in v.vectorList)
                    {
                        vl.Add(vec);
                    }
                    base_ii = v.keyFrameList.Count;
                }
                else
                {
                    // ループしないので、前と後を同じにする
                    vl.Add(v.vectorList[0]);
                    foreach (TellaLor.Math.Vector3 vec in v.vectorList)
                    {
                        vl.Add(vec);
                    }
                    int lastIdx = v.keyFrameList.Count - 1;
                    vl.Add(v.vectorList[lastIdx]);
                    vl.Add(v.vectorList[lastIdx]);
                    base_ii = 1;
                }

                // The first key is written exactly. Each segment then adds frames k1 + 1 to k2 - 1
                // at alpha = k / kN, then p1 exactly at k2. For k1 = 0 and k2 = 4, alpha is 0.25,
                // 0.5 and 0.75 at frames 1 to 3, then p1 at frame 4. Equal keyframes add nothing.
                na.AddTranslateKey(v.keyFrameList[0], v.vectorList[0]);
                for (int i = 0; i < vsize - 1; i++)
                {
                    // 両端の補間用２つを足しているので、ずれる
                    int ii = i + base_ii;
                    TellaLor.Math.Vector3 m1 = vl[ii - 1];
                    TellaLor.Math.Vector3 p0 = vl[ii + 0];
                    TellaLor.Math.Vector3 p1 = vl[ii + 1];
                    TellaLor.Math.Vector3 p2 = vl[ii + 2];
                    TellaLor.Math.Vector3 out0 = ((p0 - m1) + (p1 - p0)) * 0.5f;
                    TellaLor.Math.Vector3 in1 = ((p1 - p0) + (p2 - p1)) * 0.5f;

                    int k1 = v.keyFrameList[i + 0];
                    int k2 = v.keyFrameList[i + 1];
                    int kN = k2 - k1;
                    for (int k = 1; k < kN; k++)
                    {
                        float alpha = ((float)k)/((float)kN);
                        TellaLor.Math.Vector3 h = TellaLor.Math.Vector3.Hermite(p0,out0,p1,in1, alpha );
                        na.AddTranslateKey(k1 + k, h);
                    }
                    if (k1 != k2)
                    {
                        na.AddTranslateKey(k2, p1);
                    }
                }
                // The loop tail interpolates from the last key toward the first value (vl[ii + 1]
                // is v0 of the next copy) over frames up to endFrame + 1. The endpoint key is
                // written only with LoopAddFrame, matching AnimationTime.
                if ( loop )
                {
                    int ii = vsize_m1 + base_ii;
                    TellaLor.Math.Vector3 m1 = vl[ii - 1];
                    TellaLor.Math.Vector3 p0 = vl[ii + 0];
                    TellaLor.Math.Vector3 p1 = vl[ii + 1];
                    TellaLor.Math.Vector3 p2 = vl[ii + 2];
                    TellaLor.Math.Vector3 out0 = ((p0 - m1) + (p1 - p0)) * 0.5f;
                    TellaLor.Math.Vector3 in1 = ((p1 - p0) + (p2 - p1)) * 0.5f;

                    int k1 = v.keyFrameList[vsize_m1 + 0];
                    int k2 = endFrame + 1;
                    int kN = k2 - k1;
                    for (int k = 1; k < kN; k++)
                    {
                        float alpha = ((float)k) / ((float)kN);
                        TellaLor.Math.Vector3 h = TellaLor.Math.Vector3.Hermite(p0, out0, p1, in1, alpha);
                        na.AddTranslateKey(k1 + k, h);
                    }
                    if (loopAddFrame && k1 != k2)
                    {
                        na.AddTranslateKey(k2, p1);
                    }
                }
                else
                {
                    // The non-loop tail holds the last value for each frame from the last key + 1
                    // through endFrame; if the last key is at or after endFrame, nothing is added.
                    int k1 = v.keyFrameList[vsize_m1];
                    int k2 = endFrame;
                    int kN = k2 - k1;
                    TellaLor.Math.Vector3 endpose = v.vectorList[vsize_m1];
                    for (int k = 1; k < kN + 1; k++)
                    {
                        na.AddTranslateKey(k1 + k, endpose);
                    }
                }
            }
            else
            {
                // ベイクしないなら追加でモーションを書かない 
                for (int i = 0; i < vsize; i++)
                {
                    // Unbaked: only source keys; a loop closes with the first value at endFrame +
                    // 1, a non-loop adds a hold key at endFrame unless the last key is already
                    // there.
                    na.AddTranslateKey(v.keyFrameList[i], v.vectorList[i]);
                }
                if (loop)
                {
                    na.AddTranslateKey(endFrame + 1, v.vectorList[0]);
                }
                else
                {
                    if (v.keyFrameList[vsize_m1] != endFrame)
                    {
                        na.AddTranslateKey(endFrame, v.vectorList[vsize_m1]);
                    }
                }
            }

            return na;
        }
        /// <summary>
        /// Same flow as the vector overload, but uses Squad between quaternions and stores XYZ
        /// Euler rotate keys. Each decomposed rotation is unwrapped against the previous key
        /// through SumAnimRot, so interpolation between keys does not spin a full turn at the ±pi
        /// boundary.
        /// </summary>
        private static TellaLor.Scene.NodeAnimation CreateNodeAnimation(TellaLor.File.MKMQuaternion q, int endFrame, bool loop, bool bake, bool loopAddFrame)
        {
            TellaLor.Scene.NodeAnimation na = new TellaLor.Scene.NodeAnimation();

            int qsize = q.quaternionList.Count;
            int qsize_m1 = qsize - 1;
                
            if (bake)
            {
                // ベイククソ野郎
                List<TellaLor.Math.Quaternion> ql = new List<TellaLor.Math.Quaternion>();
                int base_ii = 0;
                if (loop)
                {
                    // ループするので、前後に普通に列挙
                    foreach (TellaLor.Math.Quaternion qu in q.quaternionList)
                    {
                        ql.Add(qu);
                    }
                    foreach (TellaLor.Math.Quaternion qu in q.quaternionList)
                    {
                        ql.Add(qu);
                    }
                    foreach (TellaLor.Math.Quaternion qu in q.quaternionList)
                    {
                        ql.Add(qu);
                    }
                    foreach (TellaLor.Math.Quaternion qu in q.quaternionList)
                    {
                        ql.Add(qu);
                    }
                    base_ii = q.keyFrameList.Count;
                }
                else
                {
                    // ループしないので、前と後を同じにする
                    ql.Add(q.quaternionList[0]);
                    foreach (TellaLor.Math.Quaternion qu in q.quaternionList)
                    {
                        ql.Add(qu);
                    }
                    ql.Add(q.quaternionList[qsize_m1]);
                    ql.Add(q.quaternionList[qsize_m1]);
                    base_ii = 1;
                }

                // lastRot starts from a default Vector3 and then always holds the previously
                // written rotation, in key order.
                TellaLor.Math.Vector3 lastRot = new TellaLor.Math.Vector3();

                TellaLor.Math.Vector3 rot = q.quaternionList[0].ToMatrix44().DecomposeRotate(TellaLor.Math.RotationOrder.XYZ);
                rot = SumAnimRot(lastRot, rot);
                lastRot = rot;
                na.AddRotateKey(q.keyFrameList[0], rot);
                for (int i = 0; i < qsize - 1; i++)
                {
                    // 両端の補間用２つを足しているので、ずれる
                    int ii = i + base_ii;
                    TellaLor.Math.Quaternion m1 = ql[ii - 1];
                    TellaLor.Math.Quaternion p0 = ql[ii + 0];
                    TellaLor.Math.Quaternion p1 = ql[ii + 1];
                    TellaLor.Math.Quaternion p2 = ql[ii + 2];
                    TellaLor.Math.Quaternion a, b;
                    // SetupSquad derives the inner control quaternions a and b from the four
                    // neighbours; Squad then blends p0 to p1 through them at alpha.
                    TellaLor.Math.Quaternion.SetupSquad(ref m1, ref p0, ref p1, ref p2, out a, out b);

                    int k1 = q.keyFrameList[i + 0];
                    int k2 = q.keyFrameList[i + 1];
                    int kN = k2 - k1;
                    for (int k = 1; k < kN; k++)
                    {
                        float alpha = ((float)k) / ((float)kN);
                        TellaLor.Math.Quaternion h = TellaLor.Math.Quaternion.Squad(p0, p1, a, b, alpha);
                        // Every interpolated quaternion is decomposed and unwrapped in frame
                        // order; writing keys out of order would break the unwrapping chain.
                        rot = h.ToMatrix44().DecomposeRotate(TellaLor.Math.RotationOrder.XYZ);
                        rot = SumAnimRot(lastRot, rot);
                        lastRot = rot;
                        na.AddRotateKey(k1 + k, rot);
                    }
                    if (k1 != k2)
                    {
                        rot = p1.ToMatrix44().DecomposeRotate(TellaLor.Math.RotationOrder.XYZ);
                        rot = SumAnimRot(lastRot, rot);
                        lastRot = rot;
                        na.AddRotateKey(k2, rot);
                    }
                }
                // The loop tail closes the cycle back to the first quaternion, with the endFrame +
                // 1 key written only when LoopAddFrame is set.
                if (loop)
                {
                    int ii = qsize_m1 + base_ii;
                    TellaLor.Math.Quaternion m1 = ql[ii - 1];
                    TellaLor.Math.Quaternion p0 = ql[ii + 0];
                    TellaLor.Math.Quaternion p1 = ql[ii + 1];
                    TellaLor.Math.Quaternion p2 = ql[ii + 2];
                    TellaLor.Math.Quaternion a, b;
                    TellaLor.Math.Quaternion.SetupSquad(ref m1, ref p0, ref p1, ref p2, out a, out b);

                    int k1 = q.keyFrameList[qsize_m1 + 0];
                    int k2 = endFrame + 1;
                    int kN = k2 - k1;
                    for (int k = 1; k < kN; k++)
                    {
                        float alpha = ((float)k) / ((float)kN);
                        TellaLor.Math.Quaternion h = TellaLor.Math.Quaternion.Squad(p0, p1, a, b, alpha);
                        rot = h.ToMatrix44().DecomposeRotate(TellaLor.Math.RotationOrder.XYZ);
                        rot = SumAnimRot(lastRot, rot);
                        lastRot = rot;
                        na.AddRotateKey(k1 + k, rot);
                    }
                    if (loopAddFrame && k1 != k2)
                    {
                        rot = p1.ToMatrix44().DecomposeRotate(TellaLor.Math.RotationOrder.XYZ);
                        rot = SumAnimRot(lastRot, rot);
                        lastRot = rot;
                        na.AddRotateKey(k2, rot);
                    }
                }
                else
                {
                    // Hold frames reuse the last quaternion; unwrapping keeps them on the same
                    // branch as the preceding key.
                    int k1 = q.keyFrameList[qsize_m1];
                    int k2 = endFrame;
                    int kN = k2 - k1;
                    TellaLor.Math.Quaternion endq = q.quaternionList[qsize_m1];
                    for (int k = 1; k < kN + 1; k++)
                    {
                        rot = endq.ToMatrix44().DecomposeRotate(TellaLor.Math.RotationOrder.XYZ);
                        rot = SumAnimRot(lastRot, rot);
                        lastRot = rot;
                        na.AddRotateKey(k1 + k, rot);
                    }
                }
            }
            else
            {
                // ベイクしないなら追加でモーションを書かない 
                TellaLor.Math.Vector3 lastRot = new TellaLor.Math.Vector3();

                // Unbaked rotate keys follow the same closing rules as the unbaked translate keys,
                // with unwrapping applied to each key.
                for (int i = 0; i < qsize; i++)
                {
                    TellaLor.Math.Quaternion qu = q.quaternionList[i];
                    TellaLor.Math.Vector3 rot = qu.ToMatrix44().DecomposeRotate(TellaLor.Math.RotationOrder.XYZ);
                    rot = SumAnimRot(lastRot, rot);
                    lastRot = rot;
                    na.AddRotateKey(q.keyFrameList[i], rot);
                }
                if (loop)
                {
                    TellaLor.Math.Quaternion qu = q.quaternionList[0];
                    TellaLor.Math.Vector3 rot = qu.ToMatrix44().DecomposeRotate(TellaLor.Math.RotationOrder.XYZ);
                    rot = SumAnimRot(lastRot, rot);
                    lastRot = rot;
                    na.AddRotateKey(endFrame + 1, rot);
                }
                else
                {
                    if (q.keyFrameList[qsize_m1] != endFrame)
                    {
                        TellaLor.Math.Quaternion qu = q.quaternionList[qsize_m1];
                        TellaLor.Math.Vector3 rot = qu.ToMatrix44().DecomposeRotate(TellaLor.Math.RotationOrder.XYZ);
                        rot = SumAnimRot(lastRot, rot);
                        lastRot = rot;
                        na.AddRotateKey(endFrame, rot);
                    }
                }
            }

            return na;
        }
        #endregion

        // Mesh生成
        private TellaLor.Scene.ModelNode CreateMeshNode(String objName, String name)
        {
            // The node gets the display name, or objName when it is empty, while objName alone
            // selects the MQO object for the mesh. The node is in NodeList from here on but has no
            // parent until the link queue runs.
            if (String.IsNullOrEmpty(name))
            {
                name = objName;
            }
            TellaLor.Scene.ModelNode mnode = this.model.CreateNode();
            mnode.Name = name;

            mnode.Mesh = this.mqoConv.CreateMesh(this.model, objName);

            return mnode;
        }

        // Mesh SkinDeform
        private TellaLor.Scene.SkinDeform CreateSkinDeform(TellaLor.Scene.Mesh mesh, TellaLor.File.MKIBoneDeform deform)
        {
            // Each weight entry's coordinate is resolved by a linear name search over NodeList,
            // taking the first match; a missing name throws. vertexIdxList and weightList are
            // paired by position.
            TellaLor.Scene.SkinDeform skin = new TellaLor.Scene.SkinDeform(mesh);
            foreach (TellaLor.File.MKIWeight w in deform.weightList)
            {
                int ni = -1;
                int npi = this.model.NodeList.Count;
                for (int i = 0; i < npi; i++)
                {
                    if (this.model.NodeList[i].Name == w.coordinate)
                    {
                        ni = i;
                        break;
                    }
                }
                if (ni == -1)
                {
                    throw new Exception("Weight Node Not Found : " + w.coordinate);
                }

                TellaLor.Scene.NodeSkinWeight nsw = new TellaLor.Scene.NodeSkinWeight(this.model.NodeList[ni]);
                int igsize = w.vertexIdxList.Count;
                for (int i = 0; i < igsize; i++)
                {
                    nsw.AddWeight(w.vertexIdxList[i], w.weightList[i]);
                }
                skin.AddNodeSkinWeight(nsw);
            }
            return skin;
        }

        /// <summary>
        /// Binds every vertex index from 0 to VertexList.Count - 1 to a single node with weight
        /// 1.0, making the mesh follow that node rigidly.
        /// </summary>
        private TellaLor.Scene.SkinDeform CreateOneNodeSkinDeform(TellaLor.Scene.Mesh mesh, TellaLor.Scene.ModelNode node)
        {
            TellaLor.Scene.SkinDeform skin = new TellaLor.Scene.SkinDeform(mesh);
            TellaLor.Scene.NodeSkinWeight nsw = new TellaLor.Scene.NodeSkinWeight(node);
            int vsize = mesh.VertexList.Count;
            for (int i = 0; i < vsize; i++)
            {
                nsw.AddWeight(i, 1.0f);
            }
            skin.AddNodeSkinWeight(nsw);
            return skin;
        }


        #region 後処理 MKI Locate Nodeを除去する
        /// <summary>
        /// Matches by name alone, so any node sharing a locate's name counts as a locate.
        /// </summary>
        private static bool IsMKILocateNode(List<TellaLor.File.MKILocate> locateList, TellaLor.Scene.Node node)
        {
            foreach (TellaLor.File.MKILocate locate in locateList)
            {
                if (locate.name == node.Name)
                {
                    return true;
                }
            }
            return false;
        }

        // MKI Locate Nodeを除去する
        public TellaLor.Scene.Model RemoveMKILocateNode()
        {
            // Builds a fresh model from this.model, so it needs a model already built by
            // CreateModel. The same Material and Texture objects are added to the new model.
            TellaLor.Scene.Model m = new TellaLor.Scene.Model();

            // Resource側
            {
                foreach (TellaLor.Scene.Material mate in this.model.MaterialList)
                {
                    m.AddMaterial(mate);
                }
                foreach (TellaLor.Scene.Texture texture in this.model.TextureList)
                {
                    m.AddTexture(texture);
                }
            }

            // Scene側
            {
                TellaLor.File.MKISkelton skel = this.mki.Character.skelton;

                List<ConbineNodePair> cnpl = new List<ConbineNodePair>();

                // Each non-locate node (bone or mesh) gets a combined node. If its parent is a
                // locate that is not directly under the root, the pair carries that locate, so the
                // combined node takes translation from the locate and rotation from the node. A
                // node whose parent sits directly under the root carries no locate.
                foreach (TellaLor.Scene.ModelNode node in this.model.NodeList)
                {
                    if (!IsMKILocateNode(skel.locateList, node))
                    {
                        TellaLor.Scene.ModelNode conbine = m.CreateNode();
                        
                        conbine.Name = node.Name;

                        if (node.Parent.Parent != this.model.Root)
                        {
                            if (IsMKILocateNode(skel.locateList, node.Parent))
                            {
                                cnpl.Add(new ConbineNodePair(conbine, node.Parent, node));
                            }
                            else
                            {
                                cnpl.Add(new ConbineNodePair(conbine, null, node));
                            }
                        }
                        else
                        {
                            cnpl.Add(new ConbineNodePair(conbine, null, node)); 
                        }
                    }
                    else
                    {
                        if (node.Parent == this.model.Root)
                        {
                            TellaLor.Scene.ModelNode conbine = m.CreateNode();
                            conbine.Name = node.Name;
                            cnpl.Add(new ConbineNodePair(conbine, node, null)); 
                        }
                        else if ( !this.removeLowest && node.Children.Count == 0 ) 
                        {
                            TellaLor.Scene.ModelNode conbine = m.CreateNode();
                            conbine.Name = node.Name;
                            cnpl.Add(new ConbineNodePair(conbine, node, null));
                        } 
                    }
                }

                // All combined nodes already exist in m, so parents are found by name. A merged
                // pair hangs under the locate's parent, a node-only pair under its own parent, and
                // a locate-only pair under the locate's parent, or the root when that parent is
                // the old root.
                foreach (ConbineNodePair pair in cnpl)
                {
                    if (pair.Locate == null)
                    {
                        if (pair.Bone.Parent != this.model.Root)
                        {
                            TellaLor.Scene.ModelNode parent = m.FindNode(pair.Bone.Parent.Name);
                            parent.AddChild(pair.Conbine);
                        }
                        else
                        {
                            m.Root.AddChild(pair.Conbine);
                        }
                    }
                    else if (pair.Bone == null)
                    {
                        if (pair.Locate.Parent == this.model.Root)
                        {
                            m.Root.AddChild(pair.Conbine);
                        }
                        else
                        {
                            TellaLor.Scene.ModelNode parent = m.FindNode(pair.Locate.Parent.Name);
                            parent.AddChild(pair.Conbine);
                        }
                    }
                    else
                    {
                        TellaLor.Scene.ModelNode parent = m.FindNode(pair.Locate.Parent.Name);
                        parent.AddChild(pair.Conbine);
                    }
                    // Transforms and meshes are copied before the skin, because CopySkinDeform
                    // needs the new mesh and resolves weight nodes by name in m.
                    pair.CopyNode();
                    pair.CopySkinDeform();
                }

                // ga.SetAnimation runs once per source animation before the pairs read their
                // nodes' NodeAnimation to build the new tracks.
                foreach (TellaLor.Scene.ModelAnimation ga in this.model.ModelAnimationList)
                {
                    ga.SetAnimation();
                    TellaLor.Scene.ModelAnimation ma = new TellaLor.Scene.ModelAnimation(m);
                    ma.Name = ga.Name;
                    ma.AnimationTime = ga.AnimationTime;
                    foreach (ConbineNodePair pair in cnpl)
                    {
                        // Each combined node gets a track built from its locate and node; a pair
                        // with no source track yields null.
                        ma[pair.Conbine.Index] = pair.CreateAnimation();
                    }
                    m.AddModelAnimation(ma);
                }
            }
            return m;
        }

        #endregion


        #region MKISelection定義
        /// <summary>
        /// Group of interchangeable mesh nodes under one coordinate node; names and nodes are
        /// parallel lists, and entry 0 is always the "default" node.
        /// </summary>
        private class MKISelection
        {
            public MKISelection(String name, TellaLor.Scene.ModelNode node, TellaLor.Scene.ModelNode defaultNode)
            {
                this.selectionName = name;
                this.selectionNode = node;
                this.selectionNameList.Add("default");
                this.selectionList.Add(defaultNode);

                // The read-only wrappers are created once over the live lists, so nodes added
                // later through AddSelectionNode are visible through them.
                this.readOnlySelectionNameList = new ReadOnlyCollection<string>(this.selectionNameList);
                this.readOnlySelectionList = new ReadOnlyCollection<TellaLor.Scene.ModelNode>(this.selectionList);
            }

            /// <summary>
            /// Duplicate names are allowed; LoadMKM's string lookup takes the first match.
            /// </summary>
            public void AddSelectionNode(String selectionName, TellaLor.Scene.ModelNode n)
            {
                this.selectionNameList.Add(selectionName);
                this.selectionList.Add(n);
            }

            public String SelectionName { get { return this.selectionName; } }

            public TellaLor.Scene.ModelNode SelectionNode { get { return this.selectionNode; } }

            public TellaLor.Scene.ModelNode DefaultNode { get { return this.selectionList[0]; } }

            public IList<String> SelectionNameList { get { return this.readOnlySelectionNameList; } }

            public IList<TellaLor.Scene.ModelNode> SelectionList { get { return this.readOnlySelectionList; } }

            private TellaLor.Scene.ModelNode selectionNode;
            private ReadOnlyCollection<String> readOnlySelectionNameList;
            private ReadOnlyCollection<TellaLor.Scene.ModelNode> readOnlySelectionList;


            private String selectionName = "";
            private List<String> selectionNameList = new List<string>();
            private List<TellaLor.Scene.ModelNode> selectionList = new List<TellaLor.Scene.ModelNode>();
        }
        #endregion

        #region ModelNode接続バッファ定義
        /// <summary>
        /// Deferred parent-child link, processed at the end of LoadMKI after any mesh transform.
        /// </summary>
        private struct NodeLinkQueue
        {
            public TellaLor.Scene.Node parent;
            public TellaLor.Scene.Node addNode;

            public NodeLinkQueue(TellaLor.Scene.Node parent, TellaLor.Scene.Node add)
            {
                this.parent = parent;
                this.addNode = add;
            }
        }
        #endregion

        #region MKI後処理用ノードペア
        /// <summary>
        /// One node of the merged model. Locate only keeps a standalone locate, node only keeps a
        /// bone or mesh without a locate above it, and both merges a locate with the node below it.
        /// </summary>
        private class ConbineNodePair
        {
            public ConbineNodePair(	TellaLor.Scene.ModelNode c, 
            						TellaLor.Scene.Node l, 
            						TellaLor.Scene.Node b)
            {
                this.conbine = c;
                this.locate = l;
                this.bone = b;
            }

            /// <summary>
            /// Translation comes only from the locate and rotation only from the other node; scale
            /// is reset to 1.
            /// </summary>
            public void CopyNode()
            {
                TellaLor.Scene.Transform tran = new TellaLor.Scene.Transform();
                if (this.locate != null)
                {
                    tran.Translate = this.locate.LocalTransform.Translate;
                }
                if (this.bone != null)
                {
                    tran.Rotate = this.bone.LocalTransform.Rotate;
                }
                tran.Scale = new TellaLor.Math.Vector3(1.0f, 1.0f, 1.0f);
                this.conbine.LocalTransform = tran;

                // A new mesh in the target model gets the same vertex values and Face objects;
                // vertices are not re-transformed.
                if (this.bone != null && this.bone.Mesh != null)
                {
                    TellaLor.Scene.Mesh m = new TellaLor.Scene.Mesh(this.conbine.Model);
                    foreach (TellaLor.Math.Vector3 v in this.bone.Mesh.VertexList)
                    {
                        m.AddVertex(v);
                    }
                    foreach (TellaLor.Scene.Face f in this.bone.Mesh.FaceList)
                    {
                        m.AddFace(f);
                    }
                    this.conbine.Mesh = m;
                }
            }

            /// <summary>
            /// For locate-only pairs, conbine.Mesh stays null, so the check stops before this.bone
            /// is touched. Weight nodes are resolved by name in the new model and keep their vertex
            /// indices and weights.
            /// </summary>
            public void CopySkinDeform()
            {
                if( this.conbine.Mesh != null && this.bone.Mesh.SkinDeform != null)
                {
                    TellaLor.Scene.SkinDeform beforeDeform = this.bone.Mesh.SkinDeform;
                    TellaLor.Scene.SkinDeform deform = new TellaLor.Scene.SkinDeform(this.conbine.Mesh);
                    foreach( TellaLor.Scene.NodeSkinWeight beforeW in beforeDeform.NodeWeightList )
                    {
                        TellaLor.Scene.ModelNode n = this.conbine.Mesh.Model.FindNode(beforeW.Node.Name);
                        TellaLor.Scene.NodeSkinWeight w = new TellaLor.Scene.NodeSkinWeight(n);
                        foreach (TellaLor.Scene.SkinWeight sw in beforeW.WeightList)
                        {
                            w.AddWeight(sw.index, sw.weight);
                        }
                        deform.AddNodeSkinWeight(w);
                    }
                    this.conbine.Mesh.SkinDeform = deform;
                }
            }

            /// <summary>
            /// Takes translate keys from the locate and rotate and visibility keys from the other
            /// node; translate keys on that node and rotate keys on the locate are dropped.
            /// </summary>
            public TellaLor.Scene.NodeAnimation CreateAnimation()
            {
                TellaLor.Scene.NodeAnimation a = new TellaLor.Scene.NodeAnimation();
                bool createNode = false;
                if (this.locate != null && this.locate.NodeAnimation != null)
                {
                    TellaLor.Scene.NodeAnimation la = this.locate.NodeAnimation;
                    foreach (TellaLor.Scene.VectorKey key in la.TranslateKeyList)
                    {
                        a.AddTranslateKey(key.time, key.value);
                    }
                    createNode = true;
                }

                if (this.bone != null && this.bone.NodeAnimation != null)
                {
                    TellaLor.Scene.NodeAnimation ba = this.bone.NodeAnimation;
                    foreach (TellaLor.Scene.VectorKey key in ba.RotateKeyList)
                    {
                        a.AddRotateKey(key.time, key.value);
                    }
                    foreach (TellaLor.Scene.BoolKey key in ba.VisibilityKeyList)
                    {
                        a.AddVisibilityKey(key.time, key.value);
                    }
                    createNode = true;
                }

                // Null marks a combined node with no source animation at all.
                if (createNode == false)
                {
                    return null;
                }
                else
                {
                    return a;
                }
            }

            public TellaLor.Scene.ModelNode Conbine { get { return this.conbine; } }

            public TellaLor.Scene.Node Locate { get { return this.locate; } }

            public TellaLor.Scene.Node Bone { get { return this.bone; } }



            private TellaLor.Scene.ModelNode conbine;
            private TellaLor.Scene.Node locate;
            private TellaLor.Scene.Node bone;
        }
        #endregion

    }
}
