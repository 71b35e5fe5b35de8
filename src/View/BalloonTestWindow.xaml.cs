/*
 * Code-behind for a window; ShowWindow creates a new instance and shows it without waiting, so
 * each call opens another window.
 */
using System.Windows;

namespace PDFCompressor.View
{
    public partial class BalloonTestWindow : Window
    {
        public BalloonTestWindow()
        {
            InitializeComponent();
        }

        public static void ShowWindow(object obj)
        {
            var wnd = new BalloonTestWindow();
            wnd.Show();
        }
    }
}
