/*
 * Starts the application. When the stored settings version differs from the assembly version, it
 * first calls Upgrade to carry settings over from a previous version. It then applies the skin and
 * opens SettingsForm if no upload URL is configured, or LoginForm otherwise. After that form
 * closes, it cleans the cache and records the current version.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using OcrDocs.Properties;

namespace OcrDocs
{
    static class Program
    {
        
        /// <summary>
        /// Main entry point for the application
        /// </summary>
        [STAThread]
        static void Main()
        {
            Assembly asm = Assembly.GetExecutingAssembly();
            // The stored version is updated only at the end of Main, so an exit before that
            // repeats the upgrade on the next start.
            if (Settings.Default.AppVersion != asm.GetName().Version.ToString())
            {
                Settings.Default.Upgrade();
                Settings.Default.Save();
            }
            DevExpress.LookAndFeel.UserLookAndFeel.Default.SkinName = "Office 2013 Light Gray";
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            SkinManager.EnableFormSkins();

            if (string.IsNullOrEmpty(Settings.Default.UploadServiceUrl))
            {
                Application.Run(new SettingsForm());
            }
            else
            {
                Application.Run(new LoginForm());
            }

            // Runs only after the message loop for the first form has ended.
            MainForm.DeleteUnusedCacheFiles();

            Settings.Default.AppVersion = asm.GetName().Version.ToString();
            Settings.Default.Save();
        }
    }
}
