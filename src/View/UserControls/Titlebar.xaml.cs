/*
 * Custom title bar that splits its hosting window's title into a bold first word and a normal
 * second word. It finds that window with Window.GetWindow, so the title can be filled in only once
 * the bar sits inside a window. Its buttons close, minimize or drag that window and open the
 * settings view. Three properties show or collapse optional buttons.
 */
namespace PDFCompressor.View.UserControls
{
  using System;
  using System.Linq;
  using System.Windows;
  using System.Windows.Input;
  using System.Windows.Threading;

  using AbSettings;

  using PDFCompressor.Model;
  using PDFCompressor.Utils;

    /// <summary>
    /// Interaktionslogik für Titlebar.xaml
    /// </summary>
    public partial class Titlebar
    {
        public Titlebar()
        {
            this.InitializeComponent();
            // The title is rebuilt whenever G.CurrentLanguageChanged is raised while the title bar
            // is loaded; unloading lets go of the static event.
            this.Loaded += (sender, e) => G.CurrentLanguageChanged += this.G_CurrentLanguageChanged;
            this.Unloaded += (sender, e) => G.CurrentLanguageChanged -= this.G_CurrentLanguageChanged;
        }

        private void G_CurrentLanguageChanged(object sender, EventArgs e)
        {
            this.SetTitle();
        }

        protected override void OnVisualParentChanged(DependencyObject oldParent)
        {
            base.OnVisualParentChanged(oldParent);
            // Refresh when the bar is placed in a tree, because before that there is no window
            // whose title could be read.
            this.SetTitle();
        }

        private void SetTitle()
        {
            if (Window.GetWindow(this) == null)
            {
                return;
            }
            var title = Window.GetWindow(this).Title;
            // Example: "PDF Compressor" gives bold "PDF" and normal "Compressor"; a three-word
            // title shows only its first two words, and a title with no space leaves the bold part
            // empty.
            var parts = title.Split(' ');

            if (parts.Count() <= 1)
            {
                this.BoldTitlePart.Text = string.Empty;
                // Split always yields at least one element, so parts[0] exists even for an empty
                // title.
                this.NormalTitlePart.Text = parts[0];
            }
            else
            {
                this.BoldTitlePart.Text = parts[0];
                this.NormalTitlePart.Text = parts[1];                
            }
        }

        private void Close_OnClick(object sender, RoutedEventArgs e)
        {
            var parentWindow = Window.GetWindow(this);

            if (parentWindow != null)
            {
                parentWindow.Close();
            }
        }

        private void Minimize_OnClick(object sender, RoutedEventArgs e)
        {
            var parentWindow = Window.GetWindow(this);

            if (parentWindow != null)
            {
                parentWindow.WindowState = WindowState.Minimized;
            }
        }

        private void WindowMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var parentWindow = Window.GetWindow(this);

            if (parentWindow != null)
            {
                // DragMove requires the left mouse button to be down, which holds inside this
                // left-button handler.
                parentWindow.DragMove();
            }
        }

        private void Options_OnClick(object sender, RoutedEventArgs e)
        {
            // Each click opens a new, non-modal settings window.
            var settings = new SettingsView();
            settings.Show();
        }

        public bool HasMinimizeBox
        {
            get
            {
                // Only Collapsed counts as absent, so a button set to Hidden elsewhere still
                // reports true.
                return this.MinimizeButton.Visibility != Visibility.Collapsed;
            }

            set
            {
                if (value)
                {
                    this.MinimizeButton.Visibility = Visibility.Visible;
                }
                else
                {
                    // Collapsed rather than Hidden, so the button also gives up its space in the
                    // layout.
                    this.MinimizeButton.Visibility = Visibility.Collapsed;
                }
            }
        }

        public bool HasManualButton
        {
            get
            {
                return this.ManualButton.Visibility != Visibility.Collapsed;
            }

            set
            {
                if (value)
                {
                    this.ManualButton.Visibility = Visibility.Visible;
                }
                else
                {
                    this.ManualButton.Visibility = Visibility.Collapsed;
                }
            }
        }

        public bool HasSettingsButton
        {
            get
            {
                return this.SettingsButton.Visibility != Visibility.Collapsed;
            }

            set
            {
                if (value)
                {
                    this.SettingsButton.Visibility = Visibility.Visible;
                }
                else
                {
                    this.SettingsButton.Visibility = Visibility.Collapsed;
                }
            }
        }
    }
}
