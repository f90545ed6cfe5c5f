/*
 * Starts the Windows Forms app with settings loaded from disk, and saves that same instance once
 * the main form's message loop ends.
 */
using System;
using System.Windows.Forms;

namespace MikotoToFBX
{
    static class Program
    {
        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            var config = AppConfig.Load();
            Application.Run(new MikotoToFBXForm(config));
            config.Save();
        }
    }
}
