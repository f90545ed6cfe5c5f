/*
 * Keeps the tool's settings as public fields and stores them as XML in config.xml beside the
 * executable. Program loads one instance at startup, passes it to the main form and saves it after
 * the form closes; fields absent from the file keep their initializer values because XmlSerializer
 * runs the constructor first.
 */
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace MikotoToFBX
{
    public class AppConfig
    {
        // Mikoto LoadForm
        public bool RemoveLocate;
        public bool RemoveLowestLocate;
        public bool Bake;
        public bool LoopAddFrame = true;
        public bool AllSkin;

        // Export Setting
        public string AnimationName = "";
        public int BeginDummyFrame = 2;
        public int EndDummyFrame = 2;
        public float StartFrame;
        public bool ExportOneAnimation;

        // NameReplaceForm
        public ReplaceName[] ReplaceNameList = new ReplaceName[0];

        // Check
        public bool CheckMinTotalWeight = true;
        /// <summary>
        /// Defaults 0.999 and 1.001 lie 0.001 either side of a total of 1.
        /// </summary>
        public float CheckMinTotalWeightValue = 0.999f;
        public bool CheckMaxTotalWeight = true;
        public float CheckMaxTotalWeightValue = 1.001f;
        public bool CheckWeightCount = true;
        public int CheckWeightCountValue = 2;
        public bool CheckNoWeight = true;

        /// <summary>
        /// A missing file or any read or parse error falls through to a fresh instance with default
        /// values.
        /// </summary>
        public static AppConfig Load()
        {
            string dir = Path.GetDirectoryName(Application.ExecutablePath);
            var path = Path.Combine(dir, "config.xml");
            if(File.Exists(path))
            {
                FileStream fs = null;
                try
                {
                    fs = File.OpenRead(path);
                    XmlSerializer serializer = new XmlSerializer(typeof(AppConfig));
                    return (AppConfig)serializer.Deserialize(fs);
                }
                catch (System.Exception)
                {

                }
                finally
                {
                    if (fs != null)
                    {
                        fs.Close();
                    }
                }
            }
            return new AppConfig();
        }

        /// <summary>
        /// File.CreateText truncates an existing config.xml before writing.
        /// </summary>
        public void Save()
        {
            string dir = Path.GetDirectoryName(Application.ExecutablePath);
            var path = Path.Combine(dir, "config.xml");
            StreamWriter sw = null;
            // Errors are swallowed, so a failed save is not reported to the caller.
            try
            {
                sw = File.CreateText(path);
                XmlSerializer serializer = new XmlSerializer(typeof(AppConfig));
                serializer.Serialize(sw, this);
            }
            catch (System.Exception)
            {
            }
            finally
            {
                // Close flushes the buffered XML to disk.
                if (sw != null)
                {
                    sw.Close();
                }
            }
        }
    }
}
