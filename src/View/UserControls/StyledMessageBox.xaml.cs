/*
 * Styled window that shows a text and closes itself from its button. The constructor makes the
 * main window its owner and sets the text. It then centers the window over the main window once it
 * has loaded and its real size is known.
 */
namespace PDFCompressor.View.UserControls
{
  using System.ComponentModel;
  using System.Windows;
  using System.Windows.Controls;

  using PDFCompressor.Business.Common;

  /// <summary>
  /// Interaktionslogik für StyledMessageBox.xaml
  /// </summary>
  public partial class StyledMessageBox : AbGui.ShadowedWindow , INotifyPropertyChanged
  {
    /// <summary>
    /// TextContent is a dependency property so XAML can bind to it; it defaults to an empty string
    /// and its change callback does nothing.
    /// </summary>
    public static readonly DependencyProperty TextContentProperty = DependencyProperty.Register("TextContent", typeof(string), typeof(StyledMessageBox), new PropertyMetadata(string.Empty, OnTextContentChanged));

    public StyledMessageBox(string message = "")
    {
      this.InitializeComponent();
      WindowLogic.SetWindowOwnerToMainWindow(this);

      this.TextContent = message;
        // The dialog's size is known only once it is laid out.
        this.Loaded += (sender, e) => this.PutWindowOnMainWindowCenter();
    }

    private void PutWindowOnMainWindowCenter()
    {
        var app = Application.Current;
        var mainWindow = app.MainWindow;
        // Example: a main window at Left 100 with Width 800 and a dialog ActualWidth of 400 gives
        // Left 100 + (800 - 400) / 2 = 300.
        this.Left = mainWindow.Left + (mainWindow.Width - this.ActualWidth) / 2;
        this.Top = mainWindow.Top + (mainWindow.Height - this.ActualHeight) / 2;
    }
        
    private static void OnTextContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
    }

    public string TextContent
    {
      get { return (string)this.GetValue(TextContentProperty); }
      set { this.SetValue(TextContentProperty, value); }
    }
   
    public event PropertyChangedEventHandler PropertyChanged;
    private void RaisePropertyChanged(string propertyName)
    {
      if (this.PropertyChanged != null)
      {
        this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
      }
    }

    private void Close_OnClick(object sender, RoutedEventArgs e)
    {
      // GetWindow on a window returns that window, so this closes the message box itself.
      var parentWindow = GetWindow(this);

      if (parentWindow != null)
      {
        parentWindow.Close();
      }
    }
  }
}
