using System;
using System.Windows.Input;
using PDFCompressor.View.UserControls;

namespace PDFCompressor.WindowCommands.GeneralCommands
{
    public class ShowShortManual : ICommand
    {
        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            // The Manual window shows the manual text and opens modally, so this call blocks
            // until it closes.
            new Manual(C.L.ManualText).ShowDialog();
        }
    }
}
