/*
 * Command that opens the German or English PDF manual from the Docs folder under the application
 * base directory, chosen by C.L.IsGerman, with the system's default handler for the file.
 */
using System;
using System.Windows.Input;
using PDFCompressor.View.UserControls;

namespace PDFCompressor.WindowCommands.GeneralCommands
{
    public class ShowManual : ICommand
    {
        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            var path = AppDomain.CurrentDomain.BaseDirectory;
            if (C.L.IsGerman())
            {
                path += @"\Docs\manual.de.pdf";
            }
            else
            {
                path += @"\Docs\manual.en.pdf";
            }
            // If the file is missing or cannot be opened, Process.Start throws and the error is
            // only logged, so the user sees nothing.
            try
            {
                System.Diagnostics.Process.Start(path);
            }
            catch (Exception exc)
            {
                AbSettings.G.log("Kein Handbuch gefunden.");
                AbSettings.G.log(exc);
            }
        }
    }
}
