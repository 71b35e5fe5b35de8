/*
 * Command that is always executable whatever its parameter, so it never disables the controls
 * bound to it.
 */
namespace PDFCompressor.ViewModel.Commands
{
  using System;
  using System.Windows.Input;

  public class PdfViewerPageFlipping : ICommand
  {
    #region ICommand Members

    public bool CanExecute(object parameter)
    {
        return true;
    }

    public event EventHandler CanExecuteChanged;

    public void Execute(object parameter)
    {
    }

    #endregion ICommand Members
  }
}
