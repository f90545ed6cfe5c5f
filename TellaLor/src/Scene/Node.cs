/*
 * Scene graph node with a name, a local transform, a mesh, an animation and child nodes. A node's
 * global matrix is its local matrix times its parent's global matrix, and non-root nodes cache it.
 * Setting the local transform or attaching to a parent marks the node and its whole subtree dirty,
 * so the next GlobalTransform read recomputes along the parent chain.
 */
namespace TellaLor.Scene {
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    using TellaLor.File;
    using TellaLor.Math;
    public class Node {
        private string name;
        private Matrix44 globalMatrixCache;
        /// <summary>
        /// Starts true so the first read computes the cache.
        /// </summary>
        private bool globalMatrixDirtyFlg = true;
        private Transform transform;
        private Node parent;
        private List<Node> children = new List<Node>();
        private bool visible = true;
        private Mesh mesh;
        private NodeAnimation nodeAnimation;
        private ReadOnlyCollection<Node> readOnlyChildren;
        public Node() {
            // Starts from two zero vectors and a (1,1,1) vector.
            this.transform = new Transform(
                new Vector3(0,0,0),new Vector3(0,0,0),new Vector3(1,1,1) );
            // Wraps the live list, so Children shows later additions but can't be changed through
            // it.
            this.readOnlyChildren = new ReadOnlyCollection<Node>(this.children);
        }
        public void AddChild(Node node) {
            // A node can have only one parent, and reparenting is not supported here.
            if(node.parent!=null) {
                throw new ArgumentException("node.parent != null");
            }
            node.parent = this;
            this.children.Add(node);
            // The child's cached global matrix now depends on this node, so it and its descendants
            // must recompute.
            node.SetGlobalMatrixDirty();
        }
        public Transform LocalTransform {
            get {
                return this.transform;
            }
            set {
                this.transform = value;
                this.SetGlobalMatrixDirty();
            }
        }
        public Matrix44 GlobalTransform {
            get {
                // A root's global matrix is just its local matrix, recomputed on each read and
                // never cached.
                if (this.parent == null) {
                    return this.transform.Matrix44;
                } else {
                    if (this.globalMatrixDirtyFlg) {
                        // Recursion up the parent chain refreshes any dirty ancestors first.
                        this.globalMatrixCache = this.transform.Matrix44 * this.parent.GlobalTransform;
                        this.globalMatrixDirtyFlg = false;
                    }
                    return this.globalMatrixCache;
                }
            }
        }
        private void SetGlobalMatrixDirty() {
            this.globalMatrixDirtyFlg = true;
            foreach (Node child in this.children) {
                child.SetGlobalMatrixDirty();
            }
        }
        public string Name {
            get {
                return this.name;
            }
            set {
                this.name = value;
            }
        }
        public Node Parent {
            get {
                return this.parent;
            }
        }
        public IList<Node>Children {
            get {
                return this.readOnlyChildren;
            }
        }
        public bool Visible {
            get {
                return this.visible;
            }
            set {
                this.visible = value;
            }
        }
        public Mesh Mesh {
            get {
                return this.mesh;
            }
            set {
                this.mesh = value;
            }
        }
        public NodeAnimation NodeAnimation {
            get {
                return this.nodeAnimation;
            }
            set {
                this.nodeAnimation = value;
            }
        }
    }
}
