/*
 * Main window that accepts dropped PDF files, can be dragged by its body and has its own close and
 * minimize buttons. On load, AppReady pauses notifications, hides the window and runs the
 * registration dialog. If the user refuses to register, the application shuts down; otherwise the
 * window reappears, and a success balloon follows a new registration. The
 * closedBecauseDoesntWantToRegister flag links AppReady to OnWindowClosing: a normal close shows
 * the buy form modally, while a close caused by refusing registration skips it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PDFCompressor.Business.Common;

namespace PDFCompressor.Forms
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    /// 
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Set only on AppReady's refusal path, before Close, so that OnWindowClosing skips the buy
        /// form.
        /// </summary>
        private bool closedBecauseDoesntWantToRegister = false;

        public MainWindow()
        {
            InitializeComponent();
            // Both handlers are attached in the constructor, so they are in place before the
            // window loads or closes.
            Closing += OnWindowClosing;
            Loaded += OnWindowLoaded;
            WindowLogic.ReduceAnimationSpeed();
        }

        private void Pdf_Drop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                // Note that you can have more than one file.
                string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
                ((ViewModel.OpenDocumentsModelView)DataContext).AddDocuments(files);
            }
        }

        private void WindowMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // begin dragging the window
            DragMove();
        }

        private void Close_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Minimize_OnClick(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        private void SliderChange(object sender, MouseButtonEventArgs e)
        {
            Point mousePosition = e.GetPosition(this);
        }

        private void OnWindowLoaded(object sender, RoutedEventArgs e)
        {
            AppReady();
        }

        /// <summary>
        /// ShowDialog blocks until the buy form closes. This handler never sets e.Cancel, so the
        /// window still closes afterwards.
        /// </summary>
        public void OnWindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!closedBecauseDoesntWantToRegister)
            {
                new BuyFormViewer().ShowDialog();
            }
        }

        private void AppReady()
        {
            // Notifications are paused here and resumed at the end of both branches.
            C.N.PauseNotifications = true;
            WindowLogic.HideMainWindow(true);

            // A false result is the refusal path. The flag is set before Shutdown and Close so
            // that OnWindowClosing skips the buy form.
            if (false == AbWpfRegistration.AbWpfRegistration.ShowRegistrationDialogIfNecessary(AbSettings.G.Language, AbSettings.G.Sk, AbSettings.G.Affiliate, AbSettings.G.S.AppName))
            {
                // Hide main form as user doesn't want to register, save registration settings and exit
                closedBecauseDoesntWantToRegister = true;
                System.Windows.Application.Current.Shutdown();
                Close();
            }
            else
            {
                WindowLogic.HideMainWindow(false);

                // Only a registration made in this dialog triggers the balloon; an existing
                // registration does not.
                if (AbWpfRegistration.AbWpfRegistration.NewlyRegistered)
                {
                    // Registration Successful Popup after registration was successful
                    AbGui.NotifyIcon.DefaultNotificationPopup p = new AbGui.NotifyIcon.DefaultNotificationPopup();
                    AbGui.Controls.NotifyIcon.BalloonModel updatesucessModel = new AbGui.Controls.NotifyIcon.BalloonModel();
                    updatesucessModel.Text = AbGui.LanguageStrings.Instance.RegistrationSuccessfulAppFree;
                    updatesucessModel.UniqueIgnoreKey = "registrationsuccessful_appunlocked";
                    updatesucessModel.IsMainButtonVisible = false;
                    updatesucessModel.ImageSourcePath = "pack://application:,,,/AbGui;component/Images/Check-256.png";
                    p.DataContext = updatesucessModel;
                    C.N.Balloon(p, 60000, System.Windows.Controls.Primitives.PopupAnimation.Slide);
                }
            }
            C.N.PauseNotifications = false;


        }

    }



}
