/*
 * Turns a parsed MQO file into a scene Model. CreateModel first copies every material and texture
 * path into the model, then builds one mesh per MQO object and hangs it under a named node. The
 * per-object CreateMesh overloads can also be called on their own. They need BuildMaterialList to
 * have run when faces should resolve against the model's materials, because faces keep material
 * indices rather than references.
 */
namespace TellaLor.File {
    using TellaLor.Math;
    using TellaLor.Scene;
    using System;
    using System.Collections.Generic;
    public class MQOConverter {
        private MQOFile mqo;
        public MQOConverter(MQOFile mqo) {
            this.mqo = mqo;
        }
        /// <summary>
        /// Diffuse is the material color scaled by the diffuse factor with its alpha forced to 1,
        /// and the color's own alpha goes to Alpha instead. Ambient, emissive and specular are
        /// white scaled by a scalar, so each comes out grey.
        /// </summary>
        public static Material MaterailFromMQMaterial(MQMaterial mqMat) {
            Material mat = new Material();
            mat.Name = mqMat.name;
            Color diffuse = (mqMat.color * mqMat.diffuse);
            diffuse.a = 1.0f;
            mat.Diffuse = diffuse;
            mat.Alpha = mqMat.color.a;
            mat.Ambient = new Color(1,1,1,1) * mqMat.ambinet;
            mat.Emissive = new Color(1,1,1,1) * mqMat.emissive;
            mat.Specular = new Color(1,1,1,1) * mqMat.specular;
            mat.Power = mqMat.power;
            mat.Shading = mqMat.shader.ToString();
            return mat;
        }

        public void BuildMaterialList(Model model) {
            foreach (MQMaterial mqMat in this.mqo.MaterialList) {
                model.AddMaterial(MQOConverter.MaterailFromMQMaterial(mqMat) );
            }
        }
        public void BuildTextureList(Model model) {
            Texture tex;
            foreach (string path in this.mqo.TexturePathList) {
                tex = new Texture(path);
                // Names follow the model's current texture count, so with two textures already
                // present the next one is named "Tex3".
                tex.Name = "Tex" + (model.TextureList.Count + 1);
                model.AddTexture(tex);
            }
        }
        public Mesh CreateMesh(Model model, int index) {
            return this.CreateMesh( model, this.mqo.ObjectList[index] );
        }
        /// <summary>
        /// Takes the first object whose name matches exactly and throws ArgumentException if none
        /// does.
        /// </summary>
        public Mesh CreateMesh(Model model,string name) {
            foreach (MQObject mqObj in this.mqo.ObjectList) {
                if(mqObj.name == name ){
                    return this.CreateMesh( model, mqObj);
                }
            }
            throw new ArgumentException("Unkown MQObject : "+name);
        }
        private Mesh CreateMesh(Model model, MQObject mqObj) {
            Mesh mesh = new Mesh(model);
            // Vertices are added in file order, so the polygon vertex indices in the faces below
            // refer to them by position.
            foreach (Vector3 mqVert in mqObj.vertexList ) {
                mesh.AddVertex(mqVert);
            }
            Face face;
            foreach (MQFacet mqFace in mqObj.faceList) {
                face = new Face();
                foreach (int polygonVertex in mqFace.polygonVertexList) {
                    face.AddPolygon(polygonVertex);
                }
                // UVs are optional per face, but when present there must be exactly one per
                // polygon vertex, or an Exception is thrown.
                if (mqFace.uvList.Count > 0) {
                    if (mqFace.uvList.Count != mqFace.polygonVertexList.Count) {
                        throw new Exception("uvList.Count != polygonVertexList.Count");
                    }
                    foreach (Vector2 uv in mqFace.uvList) {
                        face.AddPolygonUV(uv);
                    }
                }
                face.Material = mqFace.material;
                // The face's material index is looked up in the MQO material list to copy its
                // texture, alpha and bump indices into slots 0, 1 and 2.
                IList<MQMaterial> matList = mqo.MaterialList;
                face.TextureList[0] = matList[mqFace.material].texIdx;
                face.TextureList[1] = matList[mqFace.material].alphaIdx;
                face.TextureList[2] = matList[mqFace.material].bumpIdx;
                mesh.AddFace(face);
            }
            return mesh;
        }
        public Model CreateModel() {
            Model model = new Model();
            BuildMaterialList(model);
            BuildTextureList(model);
            Mesh mesh;
            ModelNode node;
            // Each object becomes a direct child node named after the object.
            foreach (MQObject mqObj in this.mqo.ObjectList) {
                mesh =  CreateMesh(model, mqObj);
                node = model.CreateNode();
                node.Name = mqObj.name;
                node.Mesh = mesh;
                model.AddChild(node);
            }
            return model;
        }
    }
}
