/*
 * Adapts an action and an optional availability check to ICommand. Both ignore the command
 * parameter, and Execute runs the action without consulting the check.
 */
namespace PDFCompressor.ViewModel.Commands
{
  using System;
  using System.Windows.Input;

  public class ExecuteDelegateCommand : ICommand
  {
    private readonly Action _function;
    private readonly Func<bool> _canFunction;

    public ExecuteDelegateCommand(Action func)
    {
        this._function = func;
        // Without a check, the command always reports itself executable.
        this._canFunction = delegate
            {
                return true;
            };
    }

    public ExecuteDelegateCommand(Func<bool> canFunc, Action func)
    {
      this._function = func;
      this._canFunction = canFunc;
    }

    public bool CanExecute(object parameter)
    {
      return this._canFunction.Invoke();
    }

    public event EventHandler CanExecuteChanged;

    public void Execute(object parameter)
    {
      this._function.Invoke();
    }
  }
}
