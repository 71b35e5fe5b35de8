/*
 * Command whose CanExecute ignores its parameter and never changes, so controls bound to it stay
 * enabled.
 */
namespace PDFCompressor.ViewModel.Commands
{
  using System;
  using System.Windows.Input;

  public class PdfCompressCommand : ICommand
  {
    public bool CanExecute(object parameter)
    {
      return true; // Always possible to execute this command
    }

    public event EventHandler CanExecuteChanged;

    public void Execute(object parameter)
    {
    }
  }
}
