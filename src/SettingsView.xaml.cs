/*
 * Settings window code-behind whose constructor sets the main window as owner and whose link
 * handlers act on the settings. One handler runs the update check. Another opens the folder that
 * holds the log file. A third starts the translation editor next to the application, with short or
 * full arguments depending on whether default.lang already exists. Both long-running handlers show
 * a wait cursor while they work.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using AbGui;
using PDFCompressor.Business.Common;

namespace PDFCompressor
{
    /// <summary>
    /// Interaction logic for SettingsView.xaml
    /// </summary>
    public partial class SettingsView : ShadowedWindow
    {
        public SettingsView()
        {
            InitializeComponent();
            WindowLogic.SetWindowOwnerToMainWindow(this);
        }

        private void Link_Click(object sender, EventArgs e)
        {
            Cursor = Cursors.Wait;
            C.CheckForUpdates(silent:false);
            Cursor = Cursors.Arrow;
        }

        private void Link_Click_1(object sender, EventArgs e)
        {
            // Only the directory part of the log file path is passed, so the folder opens rather
            // than the log file itself.
            Helper.CreateProcess(Path.GetDirectoryName(AbSettings.G.GetLogFilePath()));
        }

        private void Link_Click_Language_Missing(object sender, EventArgs e)
        {
            try
            {
                Cursor = Cursors.Wait;

                string editor = Path.Combine(AbSettings.G.GetAppDirectory(), "AbFlexTransEditor.exe");

                // The lang path and file name are joined by plain concatenation, so this check and
                // the argument built below only match if the lang path ends with a separator.
                if (!File.Exists(AbSettings.G.GetLocalAppDataLangPath() + "default.lang"))
                {
                    System.Diagnostics.Process.Start(editor, "default");
                }
                else
                {
                    System.Diagnostics.Process.Start(editor, "filepath=\"" + AbSettings.G.GetLocalAppDataLangPath() + "default.lang\" appName=\"" + AbSettings.G.S.AppName + "\" showinstructions=true");
                }
            }
            catch (Exception ex)
            {
                // Failures such as a missing editor executable are logged and not shown, and the
                // finally block still restores the arrow cursor.
                AbSettings.G.log(ex);
            }
            finally
            {
                Cursor = Cursors.Arrow;
            }
        }
    }
}
