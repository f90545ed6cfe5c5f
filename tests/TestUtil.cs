using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using TellaLor.File;
using TellaLor.Scene;

// The tests share Application.OpenForms, so they run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Shared helpers: sample paths, access to the forms' private controls and handlers, and a
    /// closer for the modal dialogs the handlers open.
    /// </summary>
    static class TestUtil
    {
        public static string Data(string name)
        {
            return Path.Combine(Path.GetDirectoryName(new Uri(typeof(TestUtil).Assembly.CodeBase).LocalPath), "data", name);
        }

        /// <summary>
        /// Writes a Shift_JIS file in the temp folder and returns its path.
        /// </summary>
        public static string Write(string name, string text)
        {
            string path = Path.Combine(Path.GetTempPath(), "mikoto_" + name);
            System.IO.File.WriteAllText(path, text, Encoding.GetEncoding("Shift_JIS"));
            return path;
        }

        public static T Field<T>(object obj, string name)
        {
            return (T)obj.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(obj);
        }

        public static object Call(object obj, string name, params object[] args)
        {
            MethodInfo m = obj.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic);
            if (args.Length == 0 && m.GetParameters().Length == 2) {
                args = new object[] { null, EventArgs.Empty };
            }
            try {
                return m.Invoke(obj, args);
            } catch (TargetInvocationException e) {
                throw e.InnerException;
            }
        }

        /// <summary>
        /// Runs act and closes every modal dialog it opens; returns the text of each (a
        /// ResultForm's report, or the dialog's type name).
        /// </summary>
        public static List<string> CloseDialogs(Action act)
        {
            var texts = new List<string>();
            var timer = new Timer();
            timer.Interval = 50;
            timer.Tick += (s, e) => {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList()) {
                    if (f.Modal && f.Visible) {
                        texts.Add(f is MikotoToFBX.ResultForm ? Field<TextBox>(f, "resultTextBox").Text : f.GetType().Name);
                        f.Close();
                    }
                }
            };
            timer.Start();
            try {
                act();
            } finally {
                timer.Stop();
                timer.Dispose();
            }
            return texts;
        }

        /// <summary>
        /// Loads the sample as MikotoLoadForm's OK handler joins the readers and the converter.
        /// </summary>
        public static Model LoadSample(bool bake = false, bool loopAddFrame = false, bool removeLocate = false,
                                       bool removeLowest = false, bool allSkin = false, string mkmPath = null)
        {
            MKIFile mki = new MKIFile();
            mki.Load(Data("sample.mki"));
            MKMFile mkm = new MKMFile();
            mkm.Load(mkmPath ?? Data("sample.mkm"));
            MikotoConverter cv = new MikotoConverter(mki);
            cv.Mkm = mkm;
            cv.MQOFileName = Data("sample.mqo");
            cv.Bake = bake;
            cv.LoopAddFrame = loopAddFrame;
            cv.RemoveLocate = removeLocate;
            cv.RemoveLowest = removeLowest;
            cv.AllSkin = allSkin;
            return cv.CreateModel();
        }

        /// <summary>
        /// The node tree as text, e.g. "a(b,c(d))".
        /// </summary>
        public static string Tree(Node node)
        {
            var sb = new StringBuilder(node.Name);
            if (node.Children.Count > 0) {
                sb.Append("(" + string.Join(",", node.Children.Select(Tree)) + ")");
            }
            return sb.ToString();
        }
    }
}
