/*
 * Top-level view model that exposes the form switcher to bindings and notifies when it is
 * replaced. Each construction overwrites the static instance, so Instance is null before the first
 * one is built and returns the latest one afterward.
 */
namespace PDFCompressor.ViewModel
{
  using System.Windows;
  using System.Windows.Controls;

  using AbGui;

  using AbSettings;

  using PDFCompressor.Model;
  using PDFCompressor.Utils;

  public class MainViewModel : ViewModelBase
  {
    public static MainViewModel _instance = null;
    public static MainViewModel Instance
    {
        get { return _instance;  }
    }
    private FormSwitcher _formSwitcher;

    public FormSwitcher FormSwitcher
    {
      get
      {
        return this._formSwitcher;
      }

      set
      {
        this._formSwitcher = value;
        this.InvokePropertyChanged("FormSwitcher");
      }
    }

    public MainViewModel(FormSwitcher control)
    {
        _instance = this;
        this._formSwitcher = control;
    }
  }
}
