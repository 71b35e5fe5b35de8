using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace PDFCompressor.Business.Common
{
    /// <summary>
    /// Window handler
    /// </summary>
    public class WindowLogic
    {
        /// <summary>
        /// Show the window on the dispatcher of the main window.
        /// </summary>
        public void CreateDialogFromMta(Window window)
        {
            // The outer Invoke reaches the main window safely from a non-UI thread; the inner
            // Invoke then runs Show on the main window's own dispatcher.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                Application currentApp = Application.Current;
                Window mainWindow = currentApp.MainWindow;
                
                mainWindow.Dispatcher.Invoke(new Action(() =>
                {
                    window.Show();
                }));
            }));
        }

        /// <summary>
        /// Set the window owner to the top level container window.
        /// The owner is only set when the main window is visible and is not the window itself.
        /// </summary>
        /// <param name="window">The window that will get its owner set.</param>
        public static void SetWindowOwnerToMainWindow(Window window)
        {
            Application currentApp = Application.Current;
            Window mainWindow = currentApp.MainWindow;

            // A window owned by itself, or by a hidden main window, is not allowed, so in those
            // cases the owner is left unset.
            if (window != mainWindow && mainWindow.IsVisible)
            {
                window.Owner = mainWindow;
            }
        }

        /// <summary>
        /// Hide or show the main window.
        /// </summary>
        /// <param name="hide">True = Hide, False = Show</param>
        public static void HideMainWindow(bool hide)
        {
            Application currentApp = Application.Current;
            Window mainWindow = currentApp.MainWindow;

            // Only the main window is affected; owned windows follow it through WPF ownership.
            if (hide)
            {
                mainWindow.Hide();
            }
            else
            {
                mainWindow.Show();
            }
        }

        /// <summary>
        /// Change frame rate to reduce stress on the CPU.
        /// </summary>
        public static void ReduceAnimationSpeed()
        {
            // Reduce animation speed
            Timeline.DesiredFrameRateProperty.OverrideMetadata(
                typeof(Timeline),
                new FrameworkPropertyMetadata { DefaultValue = 25 }
            );
        }
    }
}
