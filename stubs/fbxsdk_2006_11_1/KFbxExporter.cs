// Stand-in for the FBX SDK 2006.11.1 exporter, which can't be had. It is not an FBX, DXF, 3DS or
// DAE writer: whatever the format, it writes the whole scene as indented plain text, headed by
// the format's description and whether a password was given.
using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace fbxsdk_2006_11_1
{
    internal class KFbxExporter
    {
        private readonly string formatDescription;
        private readonly string password;
        private StringBuilder text;

        public KFbxExporter(string formatDescription, string password)
        {
            this.formatDescription = formatDescription;
            this.password = password;
        }

        /// <summary>
        /// Returns false when the file can't be written.
        /// </summary>
        public bool Export(string fileName, KFbxScene scene)
        {
            text = new StringBuilder();
            Line(0, "; " + formatDescription);
            Line(0, "; password: " + (string.IsNullOrEmpty(password) ? "none" : "given"));
            Line(0, "Scene");
            foreach (KFbxSurfacePhong m in scene.Materials) {
                Line(1, "Material " + Quote(m.Name) + " shading=" + m.ShadingModel + " diffuse=" + List(m.Diffuse)
                    + " ambient=" + List(m.Ambient) + " emissive=" + List(m.Emissive) + " specular=" + List(m.Specular)
                    + " power=" + Num(m.Shininess) + " alpha=" + Num(m.Alpha));
            }
            foreach (KFbxTexture t in scene.Textures) {
                Line(1, "Texture " + Quote(t.Name) + " file=" + Quote(t.FileName));
            }
            foreach (KFbxNode child in scene.RootNode.Children) {
                WriteNode(1, child);
            }
            foreach (KFbxTake take in scene.Takes) {
                Line(1, "Take " + Quote(take.Name) + " start=" + Num(take.Start) + " stop=" + Num(take.Stop));
                for (int i = 0; i < take.Nodes.Count; i++) {
                    KFbxNodeCurves c = take.Curves[i];
                    Line(2, "Node " + Quote(take.Nodes[i].Name));
                    string[] axis = { "X", "Y", "Z" };
                    for (int a = 0; a < 3; a++) {
                        WriteCurve(3, "T." + axis[a], c.Translation[a]);
                        WriteCurve(3, "R." + axis[a], c.Rotation[a]);
                        WriteCurve(3, "S." + axis[a], c.Scaling[a]);
                    }
                    WriteCurve(3, "Visibility", c.Visibility);
                }
            }
            try {
                System.IO.File.WriteAllText(fileName, text.ToString(), new UTF8Encoding(false));
            } catch (IOException) {
                return false;
            } catch (UnauthorizedAccessException) {
                return false;
            }
            return true;
        }

        private void WriteNode(int depth, KFbxNode node)
        {
            Line(depth, "Node " + Quote(node.Name) + " translation=" + List(node.Translation) + " rotation="
                + List(node.Rotation) + " scaling=" + List(node.Scaling) + " visibility=" + (node.Visibility ? 1 : 0));
            if (node.Attribute is KFbxSkeleton) {
                Line(depth + 1, "Skeleton");
            }
            KFbxMesh mesh = node.Attribute as KFbxMesh;
            if (mesh != null) {
                Line(depth + 1, "Mesh points=" + mesh.ControlPoints.Count + " polygons=" + mesh.Polygons.Count
                    + " clusters=" + mesh.Clusters.Count);
                for (int i = 0; i < mesh.ControlPoints.Count; i++) {
                    Line(depth + 2, "Point " + i + " " + List(mesh.ControlPoints[i]));
                }
                for (int i = 0; i < mesh.Polygons.Count; i++) {
                    KFbxPolygon p = mesh.Polygons[i];
                    StringBuilder s = new StringBuilder("Polygon " + i + " vertices=(" + string.Join(", ", p.Vertices) + ")");
                    if (p.UVs.Count > 0) {
                        s.Append(" uv=(" + string.Join(", ", p.UVs.ConvertAll(List)) + ")");
                    }
                    s.Append(" material=" + (p.Material == null ? "none" : Quote(p.Material.Name)));
                    s.Append(" texture=" + (p.Texture == null ? "none" : Quote(p.Texture.Name)));
                    Line(depth + 2, s.ToString());
                }
                foreach (KFbxCluster c in mesh.Clusters) {
                    Line(depth + 2, "Cluster link=" + Quote(c.Link.Name) + " transform=" + List(c.TransformMatrix)
                        + " link=" + List(c.TransformLinkMatrix));
                    for (int i = 0; i < c.Indices.Count; i++) {
                        Line(depth + 3, "Weight " + c.Indices[i] + " " + Num(c.Weights[i]));
                    }
                }
            }
            foreach (KFbxNode child in node.Children) {
                WriteNode(depth + 1, child);
            }
        }

        private void WriteCurve(int depth, string name, KFbxCurve curve)
        {
            if (curve.Frames.Count == 0) {
                return;
            }
            StringBuilder s = new StringBuilder(name);
            for (int i = 0; i < curve.Frames.Count; i++) {
                s.Append(" " + Num(curve.Frames[i]) + ":" + Num(curve.Values[i]));
            }
            Line(depth, s.ToString());
        }

        private void Line(int depth, string line)
        {
            text.Append(' ', depth * 2).Append(line).Append("\r\n");
        }

        private static string Quote(string s)
        {
            return "\"" + s + "\"";
        }

        private static string Num(double v)
        {
            return v.ToString("0.####", CultureInfo.InvariantCulture);
        }

        private static string List(double[] v)
        {
            return "(" + string.Join(", ", Array.ConvertAll(v, Num)) + ")";
        }
    }
}
