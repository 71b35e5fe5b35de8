/*
 * A message window whose text lives in the TextContent dependency property, so XAML can bind to
 * it. The constructor makes the main window its owner and copies its argument into TextContent.
 * The close handler closes the window found for this element and does nothing if there is none.
 */
namespace PDFCompressor.View.UserControls
{
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;
    using System.Windows.Controls.Primitives;
    using AbGui;

	/// <summary>
	/// Interaction logic for Manual.xaml
	/// </summary>
    public partial class Manual : ShadowedWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// The default is an empty string, so the text is empty until something sets it.
        /// </summary>
        public static readonly DependencyProperty TextContentProperty =
            DependencyProperty.Register(
                "TextContent",
                typeof(string),
                typeof(Manual),
                new PropertyMetadata(string.Empty, OnTextContentChanged));

        public Manual(string message = "")
        {
            this.InitializeComponent();
            PDFCompressor.Business.Common.WindowLogic.SetWindowOwnerToMainWindow(this);

            // The parameter defaults to "", so a parameterless construction shows empty text, the
            // same as the property default.
            this.TextContent = message;
        }

        private void PutWindowOnMainWindowCenter()
        {
            Window mainWindow = Application.Current.MainWindow;
            Left = mainWindow.Left + (mainWindow.Width - ActualWidth) / 2;
            Top = mainWindow.Top + (mainWindow.Height - ActualHeight) / 2;
        }

        private static void OnTextContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        public string TextContent
        {
            get { return (string)GetValue(TextContentProperty); }
            set { SetValue(TextContentProperty, value); }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void RaisePropertyChanged(string propertyName)
        {
            if(this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }



        private void Close_OnClick(object sender, RoutedEventArgs e)
        {
            // GetWindow can return null, so the check keeps the click from throwing when no window
            // is found.
            Window win = Window.GetWindow(this);
            if (win != null) { win.Close(); }
        }
    }
}
