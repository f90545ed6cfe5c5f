/*
 * Tests settings persistence and the built output. The first test drives the main and name-replace
 * forms through their close handlers, reached by name with TestUtil's Field and Call, so their
 * values land in one shared AppConfig. It then saves and reloads that config, checks each value,
 * and checks a new main form shows them. The second test finds the solution folder and checks that
 * every built MikotoToFBX.exe has the help file beside it.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MikotoToFBX;
using Xunit;
using static Tests.TestUtil;

namespace Tests
{
    public class AppTests
    {
        [Fact]
        public void SettingsWrittenOnCloseSurviveSaveAndLoad()
        {
            var config = new AppConfig();
            var main = new MikotoToFBXForm(config);
            Field<NumericUpDown>(main, "startFrameNumericUpDown").Value = 12.5m;
            Field<CheckBox>(main, "exportOneAnimationCheckBox").Checked = true;
            Field<TextBox>(main, "animationNameTextBox").Text = "take";
            Field<NumericUpDown>(main, "beginDummyFrameNumericUpDown").Value = 3;
            Field<NumericUpDown>(main, "endDummyFrameNumericUpDown").Value = 4;
            Call(main, "MikotoToFBXForm_FormClosing", null, new FormClosingEventArgs(CloseReason.UserClosing, false));
            var replace = new NameReplaceForm(config);
            replace.AddReplaceName(new ReplaceName("body", "Body"), true);
            Call(replace, "NameReplaceForm_FormClosing", null, new FormClosingEventArgs(CloseReason.UserClosing, false));

            // The config file beside the running executable, which is removed in finally whether
            // or not the asserts pass.
            string path = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "config.xml");
            try {
                config.Save();
                AppConfig loaded = AppConfig.Load();
                // The 12.5 set on the control as a decimal comes back as the float 12.5f, which is
                // exact in binary, so plain equality holds.
                Assert.Equal(12.5f, loaded.StartFrame);
                Assert.True(loaded.ExportOneAnimation);
                Assert.Equal("take", loaded.AnimationName);
                Assert.Equal(3, loaded.BeginDummyFrame);
                Assert.Equal(4, loaded.EndDummyFrame);
                Assert.Equal(new[] { new ReplaceName("body", "Body") }, loaded.ReplaceNameList);

                // The next start restores them into the main form.
                var again = new MikotoToFBXForm(loaded);
                Assert.Equal(12.5m, Field<NumericUpDown>(again, "startFrameNumericUpDown").Value);
                Assert.True(Field<GroupBox>(again, "dummyFrameGroupBox").Enabled);
            } finally {
                System.IO.File.Delete(path);
            }
        }

        [Fact]
        public void HelpFileStandsBesideTheExe()
        {
            string dir = Data("");
            // Climbs parent folders until the solution file is found. If no folder holds it,
            // GetDirectoryName reaches null and Path.Combine throws.
            while (!System.IO.File.Exists(Path.Combine(dir, "MikotoToFBX.sln"))) {
                dir = Path.GetDirectoryName(dir);
            }
            var exes = Directory.GetFiles(Path.Combine(dir, "MikotoToFBX", "bin"), "MikotoToFBX.exe", SearchOption.AllDirectories);
            Assert.NotEmpty(exes);
            Assert.All(exes, exe => Assert.True(System.IO.File.Exists(Path.Combine(Path.GetDirectoryName(exe), "MikotoToFBX.chm"))));
        }
    }
}
