/*
 * Styled two-button question window whose answer is read from Result after it closes. Yes and No
 * store their answer and then use the same close path as the close button. Closing it any other
 * way leaves Result at No. Like the plain message box, it is owned by the main window and centered
 * over it once loaded.
 */
namespace PDFCompressor.View.UserControls
{
  using System.ComponentModel;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Forms;

  using PDFCompressor.Business.Common;

  /// <summary>
  /// Interaktionslogik für StyledYesNoMessageBox.xaml
  /// </summary>
  public partial class StyledYesNoMessageBox : AbGui.ShadowedWindow , INotifyPropertyChanged
  {
    public static readonly DependencyProperty TextContentProperty = DependencyProperty.Register("TextContent", typeof(string), typeof(StyledYesNoMessageBox), new PropertyMetadata(string.Empty, OnTextContentChanged));

      /// <summary>
      /// No is the default answer, so dismissing the window without pressing Yes reads as No.
      /// </summary>
      private DialogResult _result = System.Windows.Forms.DialogResult.No;

    public StyledYesNoMessageBox(string message = "")
    {
      this.InitializeComponent();
      WindowLogic.SetWindowOwnerToMainWindow(this);

      this.TextContent = message;
        // The dialog's size is known only once it is laid out.
        this.Loaded += (sender, e) => this.PutWindowOnMainWindowCenter();
    }

    private void PutWindowOnMainWindowCenter()
    {
        var app = System.Windows.Application.Current;
        var mainWindow = app.MainWindow;
        this.Left = mainWindow.Left + (mainWindow.Width - this.ActualWidth) / 2;
        // Example: a main window at Top 50 with Height 600 and a dialog ActualHeight of 200 gives
        // Top 50 + (600 - 200) / 2 = 250.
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
      var parentWindow = GetWindow(this);

      if (parentWindow != null)
      {
        parentWindow.Close();
      }
    }

    private void Yes_OnClick(object sender, RoutedEventArgs e)
    {
        // The answer is stored before closing, so code waiting on the window finds it already set.
        this.Result = System.Windows.Forms.DialogResult.Yes;
        this.Close_OnClick(sender, e);
    }

    private void No_OnClick(object sender, RoutedEventArgs e)
    {
        this.Result = System.Windows.Forms.DialogResult.No;
        this.Close_OnClick(sender, e);
    }

    public DialogResult Result
    {
        get { return this._result; }
        set { this._result = value; }
    }
  }
}
