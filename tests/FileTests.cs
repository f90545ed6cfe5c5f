/*
 * Tests the file readers. MQOConverter must turn a parsed MQOFile into a model with the expected
 * nodes, faces, UVs, materials and textures. MKIFile, MKMFile and MQOFile must reject malformed
 * input with specific exception types and messages. Bad input is made by editing the sample text
 * with string replacement and writing the result back as Shift_JIS through Write.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using TellaLor.File;
using TellaLor.Scene;
using Xunit;
using static Tests.TestUtil;

namespace Tests
{
    public class FileTests
    {
        [Fact]
        public void MqoConverterMakesOneNodePerObject()
        {
            MQOFile mqo = new MQOFile();
            mqo.Load(Data("sample.mqo"));
            Model model = new MQOConverter(mqo).CreateModel();

            // Root children follow the order of the objects in the file.
            Assert.Equal(new[] { "sdef:skin", "hat" }, model.Root.Children.Select(n => n.Name));
            Mesh skin = model.NodeList[0].Mesh;
            Assert.Equal(6, skin.VertexList.Count);
            Assert.Equal(new[] { 4, 3, 3 }, skin.FaceList.Select(f => f.VertexIndexList.Count));
            // The third face has no UVs, so its UV list is empty rather than padded to the vertex
            // count.
            Assert.Equal(new[] { 4, 3, 0 }, skin.FaceList.Select(f => f.UvList.Count));
            // The hat's face points to material index 1, the second entry in MaterialList below.
            Assert.Equal(1, model.NodeList[1].Mesh.FaceList[0].Material);
            // Material names are Shift_JIS in the file.
            Assert.Equal(new[] { "mat_skin", "帽子" }, model.MaterialList.Select(m => m.Name));
            Assert.Equal("Phong", model.MaterialList[0].Shading);
            Assert.Equal("skin.png", model.TextureList[skin.FaceList[0].TextureList[0]].FileName);
            // The hat's texture entry exists but has a null FileName, which the export writes as
            // texture=none.
            Assert.Null(model.TextureList[model.NodeList[1].Mesh.FaceList[0].TextureList[0]].FileName);

            // A nested block the reader does not know, inside an object, is skipped whole.
            string text = System.IO.File.ReadAllText(Data("sample.mqo"), Encoding.GetEncoding("Shift_JIS"));
            mqo = new MQOFile();
            // The inserted vertexattr block has a nested uid block and goes in just before the
            // first object's face section.
            mqo.Load(Write("attr.mqo", text.Replace("\tface 3 {", "\tvertexattr {\n\t\tuid {\n\t\t\t1\n\t\t}\n\t}\n\tface 3 {")));
            // The vertex and face counts are unchanged, which shows parsing picked up again after
            // the skipped block.
            Assert.Equal(new[] { 6, 4 }, mqo.ObjectList.Select(o => o.vertexList.Count));
            Assert.Equal(3, mqo.ObjectList[0].faceList.Count);
        }

        [Fact]
        public void ParsersRejectUnknownLinesAndBadTokens()
        {
            string mki = System.IO.File.ReadAllText(Data("sample.mki"));
            var e = Assert.Throws<Exception>(() => new MKIFile().Load(Write("a.mki", mki.Replace("name = \"skel\"", "colour = \"skel\""))));
            Assert.Equal("Unkown Line:6", e.Message);
            // A trailing semicolon after a known key gives ArgumentException, not the Exception
            // raised for an unknown key.
            Assert.Throws<ArgumentException>(() => new MKIFile().Load(Write("b.mki", mki.Replace("name = \"skel\"", "name = \"skel\";"))));
            // The header is checked on the first line, so version 2 fails before anything else is
            // read.
            e = Assert.Throws<Exception>(() => new MKIFile().Load(Write("c.mki", "Mikoto Intermediate Ver 2\r\nEof\r\n")));
            Assert.Equal("1st line != Mikoto Intermediate Ver 1", e.Message);

            e = Assert.Throws<Exception>(() => new MKMFile().Load(Write("d.mkm", "Motion {\r\n\tspeed = 1\r\n}\r\nEof\r\n")));
            Assert.Equal("Unkown Line:2", e.Message);
            // A vector key with commas where none are expected.
            Assert.Throws<Exception>(() => new MKMFile().Load(Write("e.mkm", "Motion {\r\n\tVector {\r\n\t\t0 ( 1 , 2 , 3 )\r\n\t}\r\n}\r\nEof\r\n")));

            string mqo = System.IO.File.ReadAllText(Data("sample.mqo"), Encoding.GetEncoding("Shift_JIS"));
            // The MQO format line is checked on the second line.
            e = Assert.Throws<Exception>(() => new MQOFile().Load(Write("f.mqo", mqo.Replace("Ver 1.0", "Ver 1.1"))));
            Assert.Equal("2nd line != Format Text Ver 1.0", e.Message);
            // A face count larger than the faces actually given ends in FormatException.
            Assert.Throws<FormatException>(() => new MQOFile().Load(Write("g.mqo", mqo.Replace("face 1 {", "face 2 {"))));
        }
    }
}
