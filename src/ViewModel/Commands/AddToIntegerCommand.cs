/*
 * Generic command that stores the given view model and always reports itself executable, so any
 * control bound to it stays enabled.
 */
namespace PDFCompressor.ViewModel.Commands
{
  using System;
  using System.Linq.Expressions;
  using System.Windows.Input;

  public class AddToIntegerCommand<T> : ICommand
  {
    private readonly Func<T> _function;
    private PdfViewerModelView _that;

    public AddToIntegerCommand(ref int integerToAdd, int valueToAdd, PdfViewerModelView that)
    {
      _that = that;
    }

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
