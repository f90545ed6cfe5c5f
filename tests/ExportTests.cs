/*
 * Exports the sample model to an ASCII FBX file and checks the written text line by line. Export
 * gives an FbxExporter fixed defaults, lets each test change them through a callback, runs the
 * export and returns the file's lines. Line picks out one trimmed line by its prefix, so a test
 * fails when a prefix matches no line or more than one. The three tests cover node, mesh, cluster
 * and take output, joining several clips into one take, and the error raised for an unwritable
 * path.
 */
using System;
using System.IO;
using System.Linq;
using HtFbx;
using TellaLor.Scene;
using Xunit;
using static Tests.TestUtil;

namespace Tests
{
    public class ExportTests
    {
        /// <summary>
        /// Exports the sample as the convert button sets the exporter up; returns the file's lines.
        /// </summary>
        static string[] Export(Action<FbxExporter> setup)
        {
            // Every export overwrites this one file, which works only because the assembly turns
            // off parallel test runs.
            string path = Path.Combine(Path.GetTempPath(), "mikoto_export.fbx");
            using (var exporter = new FbxExporter()) {
                exporter.SaveFilePath = path;
                exporter.Model = LoadSample();
                exporter.ExportAllAnimation = false;
                exporter.Format = ExportFormat.FBX_ASCII;
                // The callback runs after the defaults are set, so a test can override any of them
                // before Export.
                setup(exporter);
                exporter.Export();
            }
            // Only trailing whitespace is cut, because the leading indentation shows the node
            // hierarchy and the tests compare it exactly.
            return System.IO.File.ReadAllLines(path).Select(l => l.TrimEnd()).ToArray();
        }

        static string Line(string[] lines, string start)
        {
            // Single throws when no line or more than one line matches, so each prefix must be
            // unique in the file.
            return lines.Select(l => l.Trim()).Single(l => l.StartsWith(start));
        }

        [Fact]
        public void ExportWritesNodesMeshClustersAndCheckedTakes()
        {
            // Only "nod" is checked, so the take should run from frame 10 to 20: nod's keys at 0,
            // 5 and 10 move to 10, 15 and 20.
            string[] lines = Export(e => {
                e.StartFrame = 10;
                e.AddExportAnimationName("nod");
            });
            Assert.Equal("; FBX ascii (*.fbx)", lines[0]);
            Assert.Equal("; password: none", lines[1]);
            // Hierarchy by indentation, rotation in degrees.
            Assert.Contains("          Node \"head\" translation=(0, 0, 0) rotation=(0, 0, -30) scaling=(1, 1, 1) visibility=1", lines);
            Assert.Contains("            Node \"hat\" translation=(0, 0, 0) rotation=(0, 0, 0) scaling=(1, 1, 1) visibility=1", lines);
            // The count must match exactly, so any extra or missing skeleton node fails the test.
            Assert.Equal(6, lines.Count(l => l.Trim() == "Skeleton"));
            Assert.Contains("    Mesh points=6 polygons=3 clusters=3", lines);
            Assert.Equal("Polygon 0 vertices=(0, 1, 2, 3) uv=((0, 1), (1, 1), (1, 0), (0, 0)) material=\"mat_skin\" texture=\"Tex1\"",
                         Line(lines, "Polygon 0 vertices=(0, 1, 2, 3) uv"));
            // The hat's face has no UVs and its texture has no file name, so the line ends with
            // texture=none.
            Assert.EndsWith("material=\"帽子\" texture=none", Line(lines, "Polygon 0 vertices=(0, 1, 2, 3) material"));
            // Only the used texture with a file name is exported.
            Assert.Single(lines, l => l.Trim().StartsWith("Texture "));
            string head = Line(lines, "Cluster link=\"head\"");
            // The link matrix holds head's -30 degree Z rotation, with cos 30 ≈ 0.866 and sin 30 =
            // 0.5, and a Y translation of 17 in the last row.
            Assert.EndsWith("transform=(1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1) link=(0.866, -0.5, 0, 0, 0.5, 0.866, 0, 0, 0, 0, 1, 0, 0, 17, 0, 1)", head);
            // The cluster's weights follow on the next line, so the test looks one line after the
            // head cluster.
            Assert.Equal("Weight 2 0.5", lines[Array.FindIndex(lines, l => l.Trim() == head) + 1].Trim());

            // Exactly one Take line is expected, which shows the unchecked "walk" clip is not
            // exported.
            Assert.Equal(new[] { "  Take \"nod\" start=10 stop=20" }, lines.Where(l => l.Contains("Take ")));
            Assert.Equal("T.Y 10:2 15:2.5 20:2.5", Line(lines, "T.Y"));
            Assert.Equal("R.X 10:0 15:45 20:45", Line(lines, "R.X"));
        }

        [Fact]
        public void OneAnimationPutsClipsBetweenDummyFrames()
        {
            string[] lines = Export(e => {
                e.AddExportAnimationName("nod");
                e.AddExportAnimationName("walk");
                e.ExportOneAnimation = true;
                e.ExportOneAnimaitonName = "all";
                // Each clip is padded by 3 frames before it and 4 frames after it inside the
                // single "all" take.
                e.OneAnimationBeginDummyFrame = 3;
                e.OneAnimationEndDummyFrame = 4;
            });
            // walk (21 frames) from 3, nod (10 frames) from 3 + 21 + 4 + 3 = 31, end 31 + 10 + 4.
            Assert.Equal(new[] { "  Take \"all\" start=0 stop=45" }, lines.Where(l => l.Contains("Take ")));
            // Walk's center keys at 0, 10 and 21 each move up by the 3-frame begin dummy.
            Assert.Equal("T.Y 3:10 13:11 24:10", Line(lines, "T.Y 3:"));
            Assert.Equal("T.Y 31:2 36:2.5 41:2.5", Line(lines, "T.Y 31:"));
        }

        [Fact]
        public void MissingFolderThrowsNamingThePath()
        {
            // The folder does not exist, so writing fails, and the message must name the full
            // path.
            string path = Path.Combine(Path.GetTempPath(), "no_such_folder", "a.fbx");
            using (var exporter = new FbxExporter()) {
                exporter.SaveFilePath = path;
                exporter.Model = LoadSample();
                // Assert.Throws matches the exact type, so a subclass of Exception would fail this
                // check.
                var e = Assert.Throws<Exception>(() => exporter.Export());
                Assert.Contains(path, e.Message);
            }
        }
    }
}
