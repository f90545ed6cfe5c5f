/*
 * Tests the name-replace and skin-check forms against the model that LoadSample returns. Each test
 * builds a form from an AppConfig, gives it the model, and calls its private button and close
 * handlers by name. CloseDialogs collects the text of the dialogs raised along the way. The tests
 * then check the renamed model, the report lines, and what the close handler left in the config.
 * Add fills both name boxes and presses add; Section cuts one heading's Index entries out of a
 * skin report.
 */
using System.Linq;
using System.Windows.Forms;
using MikotoToFBX;
using TellaLor.Scene;
using Xunit;
using static Tests.TestUtil;

namespace Tests
{
    public class EditTests
    {
        static NameReplaceForm ReplaceForm(AppConfig config, Model model)
        {
            var form = new NameReplaceForm(config);
            form.Model = model;
            return form;
        }

        static void Add(NameReplaceForm form, string before, string after)
        {
            Field<TextBox>(form, "beforeNameTextBox").Text = before;
            Field<TextBox>(form, "afterNameTextBox").Text = after;
            Call(form, "addButton_Click");
        }

        [Fact]
        public void NameReplaceRenamesNodesThenMaterialsAndSavesTheList()
        {
            var config = new AppConfig();
            config.ReplaceNameList = new[] { new ReplaceName("body", "Body"), new ReplaceName("old", "New") };
            Model model = LoadSample();
            var form = ReplaceForm(config, model);
            // Every node and material name plus the saved mappings, each once.
            Assert.Equal(11, form.ReplaceNameList.Count);
            // body appears once, already carrying the target saved in the config.
            Assert.Equal("Body", form.ReplaceNameList.Single(n => n.BeforeName == "body").AfterName);

            Add(form, "帽子", "Hat");
            Add(form, "head", "Head");
            var dialogs = CloseDialogs(() => Call(form, "replaceButton_Click"));
            // Node renames are reported before material renames, so 帽子, a material, comes last
            // though it was added first.
            Assert.Equal(new[] { "Node Name : body -> Body\r\nNode Name : head -> Head\r\nMaterial Name : 帽子 -> Hat\r\n" }, dialogs);
            Assert.Equal("center(hip(Body(neck(Head(head_top,hat)))))", Tree(model.Root.Children[0]));
            Assert.Equal("Hat", model.MaterialList[1].Name);

            Call(form, "NameReplaceForm_FormClosing", null, new FormClosingEventArgs(CloseReason.UserClosing, false));
            // Still 11: the added pairs updated the existing rows for 帽子 and head rather than
            // adding new ones.
            Assert.Equal(11, config.ReplaceNameList.Length);
            Assert.Contains(new ReplaceName("帽子", "Hat"), config.ReplaceNameList);
        }

        [Fact]
        public void NameReplaceListRulesAndClashes()
        {
            Model model = LoadSample();
            var form = ReplaceForm(new AppConfig(), model);
            int count = form.ReplaceNameList.Count;
            // One empty box: nothing is added.
            Add(form, "x", "");
            Add(form, "", "y");
            Assert.Equal(count, form.ReplaceNameList.Count);
            // The selected row is deleted.
            form.Show();
            var list = Field<ListView>(form, "replaceNameListView");
            // Items[0] holds center, so deleting it removes center's row.
            list.Items[0].Selected = true;
            Call(form, "deleteButton_Click");
            Assert.Equal(count - 1, form.ReplaceNameList.Count);
            Assert.DoesNotContain(form.ReplaceNameList, n => n.BeforeName == "center");

            // neck keeps its name (empty target) and comes before head_top, so head_top gets
            // neck1; the hat then gets neck2 and the material neck3.
            Add(form, "head_top", "neck");
            Add(form, "hat", "neck");
            Add(form, "mat_skin", "neck");
            var dialogs = CloseDialogs(() => Call(form, "replaceButton_Click"));
            // body and head keep their names, since this new config has no saved mappings.
            Assert.Equal(new[] { "hip", "neck", "neck1", "body", "head", "sdef_skin", "neck2" },
                         model.NodeList.Skip(1).Select(n => n.Name));
            Assert.Equal("neck3", model.MaterialList[0].Name);
            Assert.Single(dialogs);
            form.Close();
        }

        static string[] CheckSkin(AppConfig config, Model model)
        {
            var form = new CheckSkinForm(config);
            form.Model = model;
            var dialogs = CloseDialogs(() => Call(form, "runButton_Click"));
            Call(form, "CheckSkinForm_FormClosing", null, new FormClosingEventArgs(CloseReason.UserClosing, false));
            return dialogs.Single().Split(new[] { "\r\n" }, System.StringSplitOptions.None);
        }

        /// <summary>
        /// The "Index[n]" entries of the report section whose heading contains title.
        /// </summary>
        static string[] Section(string[] report, string title)
        {
            // Skips to the heading line, takes lines up to the next blank one, keeps those
            // starting with Index[ and cuts each just after the ]. For example, "Index[4]:
            // Position X: 0, Y: 19, Z: 0" becomes "Index[4]". A missing heading gives an empty
            // array.
            return report.SkipWhile(l => !l.Contains(title)).Skip(1).TakeWhile(l => l != "")
                         .Where(l => l.StartsWith("Index[")).Select(l => l.Substring(0, l.IndexOf(']') + 1)).ToArray();
        }

        [Fact]
        public void CheckSkinReportsEachRuleAndSavesSettings()
        {
            var config = new AppConfig();
            string[] report = CheckSkin(config, LoadSample());
            Assert.Equal("----sdef_skin----", report[0]);
            // A single ---- header means only sdef_skin was checked.
            Assert.Equal(1, report.Count(l => l.StartsWith("----")));
            Assert.Equal(new[] { "Index[3]", "Index[4]" }, Section(report, "下限"));
            Assert.Equal(new[] { "Index[5]" }, Section(report, "上限"));
            Assert.Equal(new[] { "Index[2]" }, Section(report, "ウェイト数"));
            // Lines under an Index entry are indented four spaces, like this one for a zero weight
            // on center.
            Assert.Contains("    Node:center Weight(0)", report);
            Assert.Equal(new[] { "Index[4]" }, Section(report, "設定されていない"));
            Assert.Contains("Index[4]: Position X: 0, Y: 19, Z: 0", report);

            // A total exactly on a limit is not reported; unchecked rules are left out.
            config.CheckMinTotalWeightValue = 0.8f;
            config.CheckMaxTotalWeightValue = 1.25f;
            config.CheckWeightCountValue = 3;
            config.CheckNoWeight = false;
            report = CheckSkin(config, LoadSample());
            // Raising the lower limit to 0.8 drops Index[3] and keeps Index[4].
            Assert.Equal(new[] { "Index[4]" }, Section(report, "下限"));
            // A section with no entries prints なし on the line after its heading.
            Assert.Equal("なし", report[report.ToList().FindIndex(l => l.Contains("上限")) + 1]);
            // With the weight-count limit at 3, Index[2] is no longer reported.
            Assert.Equal("なし", report[report.ToList().FindIndex(l => l.Contains("ウェイト数")) + 1]);
            Assert.DoesNotContain(report, l => l.Contains("設定されていない"));
            // These were set on the config before the form was built and still hold after its
            // close handler ran, so closing did not reset them.
            Assert.False(config.CheckNoWeight);
            Assert.Equal(1.25f, config.CheckMaxTotalWeightValue);
        }
    }
}
