/*
 * Draws a custom title bar and frame around content placed in its inner grid, and drives the
 * window given as MainWindow. Setting MainWindow, which is allowed only once, removes the system
 * chrome, hands the move area to the window, dims the title while the window is inactive and
 * copies the title text. The buttons act on that window, and check keeps the maximize button's
 * mode in step with the window state.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using AbGui;

namespace PDFCompressor
{
    [ContentProperty("Children")]
    [Localizability(LocalizationCategory.Ignore)]
    public partial class CustomWindowStyle : UserControl
    {

        private ShadowedWindow m_mainWindow;

        /// <summary>
        /// ContentProperty on the class makes XAML content land in this collection, which is the
        /// inner grid's children.
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
        public new System.Windows.Controls.UIElementCollection Children
        {
            get { return m_grid.Children; }
        }

        public bool HasCloseBox
        {
            // Only Collapsed counts as absent, so a Hidden button still reports true.
            get { return m_closeBox.Visibility != Visibility.Collapsed; }
            set
            {
                if (value == true)
                    m_closeBox.Visibility = Visibility.Visible;
                else
                    m_closeBox.Visibility = Visibility.Collapsed;
            }
        }

        public bool HasMinimizeBox
        {
            get { return m_minBox.Visibility != Visibility.Collapsed; }
            set
            {
                if (value == true)
                    m_minBox.Visibility = Visibility.Visible;
                else
                    m_minBox.Visibility = Visibility.Collapsed;
            }
        }

        public bool HasMinimizeMaximizeBox
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        public ShadowedWindow MainWindow
        {
            get
            {
                return m_mainWindow;
            }
            set
            {

                // MainWindow may be set only once; a second assignment throws, even with the same
                // window.
                if (m_mainWindow != null) throw new Exception();

                m_mainWindow = value;
                m_mainWindow.InitiResizer();

                m_mainWindow.WindowMoveElement = m_move;

                m_mainWindow.WindowStyle = WindowStyle.None;

                m_mainWindow.Deactivated += delegate { m_titleColor.Opacity = 0.8;};
                m_mainWindow.Activated += delegate { m_titleColor.Opacity = 1;};

                // The title is copied once, so later changes to the window's Title do not reach
                // the bar.
                m_title.Text = m_mainWindow.Title;

                // Syncs the maximize button now and on every activation, so a state change made
                // elsewhere shows up when the window is next activated.
                m_mainWindow.Activated += delegate { check(); };
                check();

            }
        }

        public CustomWindowStyle()
        {
            InitializeComponent();
        }

        private void check()
        {
            // Minimized maps to NormalMode, the same as Normal.
            if (m_mainWindow.WindowState == WindowState.Maximized)
                m_minMaxBox.Modus = MinMaxButton.ModusTyps.MaximizedMode;
            else
                m_minMaxBox.Modus = MinMaxButton.ModusTyps.NormalMode;
        }

        private void Close_OnClick(object sender, RoutedEventArgs e)
        {
            // These click handlers find the hosting window themselves and do nothing without one,
            // while the MouseDown handlers below use MainWindow and need it to be set.
            Window actWindow = Window.GetWindow(this);
            if (actWindow != null)
                actWindow.Close();
        }

        private void Minimize_OnClick(object sender, RoutedEventArgs e)
        {
            Window actWindow = Window.GetWindow(this);
            if (actWindow != null)
                actWindow.WindowState = WindowState.Minimized;
        }

        private void WindowMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Window actWindow = Window.GetWindow(this);
            if (actWindow != null)
                actWindow.DragMove();
        }

        private void MinimizeButton_MouseDown(object sender, MouseButtonEventArgs e)
        {
            m_mainWindow.WindowState = WindowState.Minimized;
        }

        private void CloseButton_MouseDown(object sender, MouseButtonEventArgs e)
        {
            m_mainWindow.Close();
        }

        private void m_minMaxBox_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The toggle follows the button's mode, not the window's state, so check must keep the
            // two in step.
            if (m_minMaxBox.Modus == MinMaxButton.ModusTyps.NormalMode)
            {
                m_mainWindow.WindowState = WindowState.Maximized;
                m_minMaxBox.Modus = MinMaxButton.ModusTyps.MaximizedMode;
            }
            else
            {
                m_mainWindow.WindowState = WindowState.Normal;
                m_minMaxBox.Modus = MinMaxButton.ModusTyps.NormalMode;
            }
        }

        private void m_move_MouseMove(object sender, MouseEventArgs e)
        {
            // Rechecks the state only while the left button is held, as during a drag of the title
            // area.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                check();
            }
        }


        private void m_move_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A double-click on the move area toggles maximize by reusing the button handler.
            if (e.ClickCount == 2)
            {
                this.m_minMaxBox_MouseDown(sender, e);
            }
        }
    }
}
