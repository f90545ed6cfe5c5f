/*
 * Holds skin-deformation data. A SkinDeform is tied to one Mesh and collects NodeSkinWeight
 * entries, each listing vertex-index and weight pairs for one Node added through AddWeight. Both
 * classes expose their lists through read-only views made once in the constructor, so callers see
 * later additions but can change contents only through the Add methods.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace TellaLor.Scene {
    /// <summary>
    /// Pairs a vertex index with the weight of one node's influence on it.
    /// </summary>
    public struct SkinWeight {
        public int index;
        public float weight;

        public SkinWeight(int idx, float w) {
            index = idx;
            weight = w;
        }
    }

    public class NodeSkinWeight {
        Node node;

        List<SkinWeight> skinWeightList = new List<SkinWeight>();
        ReadOnlyCollection<SkinWeight> readOnlySkinWeightList;
        public NodeSkinWeight(Node node) {
            this.node = node;
            readOnlySkinWeightList = new ReadOnlyCollection<SkinWeight>(skinWeightList);
        }

        public void AddWeight(int vtx, float weight) {
            skinWeightList.Add(new SkinWeight(vtx, weight));
        }
        public Node Node {
            get {
                return node;
            }
        }
        public IList<SkinWeight> WeightList {
            get {
                return readOnlySkinWeightList;
            }
        }
    }
    public class SkinDeform {
        Mesh mesh;

        List<NodeSkinWeight> nodeWeightList = new List<NodeSkinWeight>();
        ReadOnlyCollection<NodeSkinWeight> readOnlyNodeWeightList;
        public SkinDeform(Mesh mesh) {
            this.mesh = mesh;
            readOnlyNodeWeightList = new ReadOnlyCollection<NodeSkinWeight>(nodeWeightList);
        }

        /// <summary>
        /// There is no duplicate check: a second entry for the same node is stored, but
        /// FindNodeSkinWeight returns the earlier one.
        /// </summary>
        public void AddNodeSkinWeight(NodeSkinWeight weight) {
            nodeWeightList.Add(weight);
        }
        public bool Contains(Node node) {
            return (FindNodeSkinWeight(node) != null);
        }
        /// <summary>
        /// Linear search in insertion order that returns null when no entry matches, which Contains
        /// relies on.
        /// </summary>
        public NodeSkinWeight FindNodeSkinWeight(Node node) {
            foreach (NodeSkinWeight weight in nodeWeightList) {
                if (weight.Node == node) {
                    return weight;
                }
            }
            return null;
        }

        public IList<NodeSkinWeight> NodeWeightList {
            get {
                return readOnlyNodeWeightList;
            }
        }
    }
}
