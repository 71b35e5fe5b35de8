/*
 * Holds one shared static command that shows the short manual, created once.
 */
using System.Windows.Input;
using PDFCompressor.WindowCommands.GeneralCommands;

namespace PDFCompressor.WindowCommands
{
    public static class ApplicationCommands
    {
        public static readonly ICommand ShowManualCommand = new ShowShortManual();
    }
}
