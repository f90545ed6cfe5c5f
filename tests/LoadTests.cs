/*
 * Tests model loading in two ways. One drives the forms, the open menu, load dialog, node tree and
 * animation list, by reading private fields and calling private handlers through reflection. The
 * other calls the converter directly through LoadSample to check number parsing under another
 * culture, the load options, baking and the per-node key list. Modal dialogs are answered by
 * WinForms timers, whose ticks run inside the dialog's own message loop while the handler that
 * opened it waits.
 */
using System.Linq;
using System.Windows.Forms;
using MikotoToFBX;
using TellaLor.Scene;
using Xunit;
using static Tests.TestUtil;

namespace Tests
{
    public class LoadTests
    {
        [Fact]
        public void OpenMenuLoadsTreeAndAnimations()
        {
            // Both the form and the load dialog take an AppConfig.
            var form = new MikotoToFBXForm(new AppConfig());
            var timer = new Timer();
            timer.Interval = 50;
            timer.Tick += (s, e) => {
                // The load dialog is modal, so the Call at 186 waits here until OK closes it.
                var load = Application.OpenForms.OfType<MikotoLoadForm>().FirstOrDefault();
                if (load != null && load.Visible) {
                    // The timer is stopped first, so it does not tick again while the OK work is
                    // still running.
                    timer.Stop();
                    Field<TextBox>(load, "mkiFileNameTextBox").Text = Data("sample.mki");
                    Field<TextBox>(load, "mkmFileNameTextBox").Text = Data("sample.mkm");
                    Field<TextBox>(load, "mqoFileNameTextBox").Text = Data("sample.mqo");
                    Field<Button>(load, "okButton").PerformClick();
                }
            };
            timer.Start();
            Call(form, "openToolStripMenuItem_Click");

            var tree = Field<TreeView>(form, "nodeTreeView");
            Assert.Equal(new[] { "center", "sdef_skin" }, tree.Nodes.Cast<TreeNode>().Select(n => n.Text));
            // In the model, hat hangs under head beside head_top.
            Assert.Equal("center(hip(body(neck(head(head_top,hat)))))", Tree(Field<Model>(form, "mikotoModel").Root.Children[0]));
            var anims = Field<CheckedListBox>(form, "animationCheckedListBox");
            // After loading, both clips are checked, in the order walk then nod.
            Assert.Equal(new[] { "walk", "nod" }, anims.CheckedItems.Cast<string>());
            Assert.True(Field<Button>(form, "convertButton").Enabled);
        }
        [Fact]
        public void EmptyMkiPathShowsMessageAndLoadsNothing()
        {
            var form = new MikotoLoadForm(new AppConfig());
            // With the MKI path empty, OK shows exactly one message dialog and leaves LoadModel
            // null.
            var dialogs = CloseDialogs(() => Call(form, "okButton_Click"));
            Assert.Single(dialogs);
            Assert.Null(form.LoadModel);
        }

        [Fact]
        public void CommaDecimalCultureReadsDotDecimals()
        {
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // de-DE uses a comma as its decimal separator, so a reader that followed the current
            // culture would misread values such as "2.5".
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try {
                Model model = LoadSample();
                // A clip's keys are read from the nodes only after SetAnimation has put them
                // there.
                model.ModelAnimationList[1].SetAnimation();
                Assert.Equal(2.5f, model.FindNode("hip").NodeAnimation.TranslateKeyList[1].value.y);  // .mkm
                Mesh skin = model.FindNode("sdef_skin").Mesh;
                Assert.Equal(0.5f, skin.SkinDeform.NodeWeightList[1].WeightList[0].weight);   // .mki
                Assert.Equal(-1f, skin.VertexList[0].x);                                      // .mqo
                Assert.Equal(5f, model.MaterialList[0].Power);
            } finally {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void LoadOptionsShapeTheModel()
        {
            // RemoveLocate folds hip into body and neck into head; the leaf locate stays
            // unless RemoveLowest is set.
            Assert.Equal("center(body(head(head_top,hat)))", Tree(LoadSample(removeLocate: true).Root.Children[0]));
            // RemoveLowest also drops the leaf head_top; the hat stays, as in the tree below.
            Model lowest = LoadSample(removeLocate: true, removeLowest: true);
            Assert.Equal("center(body(head(hat)))", Tree(lowest.Root.Children[0]));
            // The merged body takes hip's translation and its "nod" keys.
            lowest.ModelAnimationList[1].SetAnimation();
            ModelNode body = lowest.FindNode("body");
            Assert.Equal(2f, body.LocalTransform.Translate.y);
            Assert.Equal(2.5f, body.NodeAnimation.TranslateKeyList[1].value.y);

            // AllSkin hangs the static hat under the root, fully weighted to its coordinate.
            Model allSkin = LoadSample(allSkin: true);
            Node hat = allSkin.FindNode("hat");
            // The model itself serves as the root node here.
            Assert.Same(allSkin, hat.Parent);
            Assert.Equal("head", hat.Mesh.SkinDeform.NodeWeightList.Single().Node.Name);
            Assert.All(hat.Mesh.SkinDeform.NodeWeightList[0].WeightList, w => Assert.Equal(1f, w.weight));
        }

        [Theory]
        [InlineData(false, 20)]
        [InlineData(true, 21)]
        public void BakeFillsEveryFrame(bool loopAddFrame, int lastFrame)
        {
            // LoopAddFrame adds one frame to walk's length, so the case runs 20 to 21.
            Model model = LoadSample(bake: true, loopAddFrame: loopAddFrame);
            ModelAnimation walk = model.ModelAnimationList[0];
            Assert.Equal(lastFrame, walk.AnimationTime);
            walk.SetAnimation();
            var keys = model.FindNode("center").NodeAnimation.TranslateKeyList;
            // Baking leaves one key at each whole frame from 0 to the last frame.
            Assert.Equal(Enumerable.Range(0, lastFrame + 1).Select(f => (float)f), keys.Select(k => k.time));
            Assert.Equal(11f, keys[10].value.y);
            // Frame 5 lies between the keys of 10 at frame 0 and 11 at frame 10, so its value must
            // be about 10.5.
            Assert.InRange(keys[5].value.y, 10.4f, 10.6f);
            var rot = model.FindNode("body").NodeAnimation.RotateKeyList;
            Assert.Equal(lastFrame + 1, rot.Count);
            Assert.InRange(TellaLor.Math.Util.RadToDegree(rot[10].value.y), 29.99f, 30.01f);

            // The non-looping motion holds its last pose up to endframe.
            ModelAnimation nod = model.ModelAnimationList[1];
            nod.SetAnimation();
            var hip = model.FindNode("hip").NodeAnimation.TranslateKeyList;
            // Nod's keys at 0, 5 and 10 bake into 11 frame keys, and the last one holds 2.5.
            Assert.Equal(11, hip.Count);
            Assert.Equal(2.5f, hip[10].value.y);
        }

        [Fact]
        public void BakeOfOneKeyLoopHoldsThePose()
        {
            // The one key (0, 0.258819, 0, 0.965926) is (0, sin 15°, 0, cos 15°), which is a 30
            // degree rotation about Y.
            string mkm = Write("one.mkm", "Motion {\r\n\tname = \"still\"\r\n\tendframe = 4\r\n\tloop = 1\r\n"
                + "\tQuaternion {\r\n\t\tname = \"body\"\r\n\t\t0 ( 0 0.258819 0 0.965926 )\r\n\t}\r\n}\r\nEof\r\n");
            Model model = LoadSample(bake: true, loopAddFrame: true, mkmPath: mkm);
            model.ModelAnimationList[0].SetAnimation();
            var rot = model.FindNode("body").NodeAnimation.RotateKeyList;
            // With endframe 4 and LoopAddFrame, frames 0 to 5 are filled, and each one repeats the
            // single pose.
            Assert.Equal(new float[] { 0, 1, 2, 3, 4, 5 }, rot.Select(k => k.time));
            Assert.All(rot, k => Assert.InRange(TellaLor.Math.Util.RadToDegree(k.value.y), 29.99f, 30.01f));
        }

        [Fact]
        public void SelectingNodeAndAnimationListsKeysInDegrees()
        {
            var form = new MikotoToFBXForm(new AppConfig());
            // The model is set straight into the private field, which skips the dialogs; the two
            // builds below then fill the controls as loading does.
            form.GetType().GetField("mikotoModel", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .SetValue(form, LoadSample());
            Call(form, "BuildNodeTree");
            Call(form, "BuildAnimationList");
            var tree = Field<TreeView>(form, "nodeTreeView");
            var anims = Field<CheckedListBox>(form, "animationCheckedListBox");
            var keys = Field<ListView>(form, "nodeAnimationListView");

            tree.SelectedNode = tree.Nodes[0].Nodes[0].Nodes[0].Nodes[0].Nodes[0];   // head
            anims.SelectedIndex = 1;   // nod
            Call(form, "BuildNodeAnimationList");
            // One row is listed per key frame of nod on head.
            Assert.Equal(new[] { "0", "5", "10" }, keys.Items.Cast<ListViewItem>().Select(i => i.Text));
            ListViewItem row = keys.Items[1];
            // Head has no translation key at frame 5, so that column is blank, while its rotation
            // column shows 45, the same R.X value the export writes at frame 15.
            Assert.Equal(8, row.SubItems.Count);
            Assert.Equal("", row.SubItems[1].Text);
            Assert.InRange(float.Parse(row.SubItems[4].Text), 44.99f, 45.01f);

            // "walk" does not move the head: no keys left over from "nod".
            anims.SelectedIndex = 0;
            Call(form, "BuildNodeAnimationList");
            // Walk has no keys on head, so the list must be cleared rather than keep nod's rows.
            Assert.Empty(keys.Items);
        }
    }
}
