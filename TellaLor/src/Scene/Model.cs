/*
 * A Node that owns lists of model nodes, materials, textures and model animations. Each Add method
 * returns the index the new item takes in its list, and callers can keep that number to refer to
 * the item. CreateNode builds each ModelNode with this model and its future position in the list.
 * SetNodeAnimation and FindNode use that list by index and by name. The lists are read through
 * read-only views created in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace TellaLor.Scene
{
    public class Model : Node
    {
        private List<ModelNode> nodeList = new List<ModelNode>();
        private List<Material> materialList = new List<Material>();
        private List<Texture> textureList = new List<Texture>();
        private List<ModelAnimation> modelAnimList = new List<ModelAnimation>();

        ReadOnlyCollection<ModelNode> readOnlyNodeList;
        ReadOnlyCollection<Material> readOnlyMaterialList;
        ReadOnlyCollection<Texture> readOnlyTextureList;
        ReadOnlyCollection<ModelAnimation> readOnlyModelAnimation;

        public Model()
        {
            readOnlyNodeList = new ReadOnlyCollection<ModelNode>(nodeList);
            readOnlyMaterialList = new ReadOnlyCollection<Material>(materialList);
            readOnlyTextureList = new ReadOnlyCollection<Texture>(textureList);
            readOnlyModelAnimation = new ReadOnlyCollection<ModelAnimation>(modelAnimList);
        }

        public ModelNode CreateNode()
        {
            // The node is given nodeList.Count before it is added, which is the index it will
            // have. For example, the third node created gets 2.
            ModelNode ret = new ModelNode(this, nodeList.Count);
            nodeList.Add(ret);
            return ret;
        }

        public int AddMaterial(Material material)
        {
            // The index is taken before Add, so it is where the material will sit. On an empty
            // list the first material gets 0. Adding the same material twice stores it twice under
            // two indices.
            int ret = materialList.Count;
            materialList.Add(material);
            return ret;
        }

        public int AddTexture(Texture texture)
        {
            int ret = textureList.Count;
            textureList.Add(texture);
            return ret;
        }

        public int AddModelAnimation(ModelAnimation anim)
        {
            int ret = modelAnimList.Count;
            modelAnimList.Add(anim);
            return ret;
        }

        public void SetNodeAnimation(int idx, NodeAnimation anim)
        {
            // The range check runs first so a bad index throws ArgumentException with the index in
            // the message, not the list's own exception.
            if (idx < 0 || idx >= nodeList.Count)
            {
                throw new System.ArgumentException("Index Error:" + idx);
            }
            nodeList[idx].NodeAnimation = anim;
        }

        public ModelNode FindNode(string name)
        {
            // Searches nodes in creation order and returns the first one whose name matches, so
            // with duplicate names the later nodes are never found. Returns null when no node
            // matches.
            foreach (ModelNode node in nodeList)
            {
                if (node.Name == name) return node;
            }
            return null;
        }
        
        /// <summary>
        /// The model is its own root node.
        /// </summary>
        public Node Root
        {
            get
            {
                return this;
            }
        }
        public IList<ModelNode> NodeList
        {
            get
            {
                return readOnlyNodeList;
            }
        }
        public IList<Material> MaterialList
        {
            get
            {
                return readOnlyMaterialList;
            }
        }
        public IList<Texture> TextureList
        {
            get
            {
                return readOnlyTextureList;
            }
        }
        public IList<ModelAnimation> ModelAnimationList
        {
            get
            {
                return readOnlyModelAnimation;
            }
        }
    }
}
