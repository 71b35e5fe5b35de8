/*
 * Code-behind for a user control that accepts dropped PDF files and offers buttons that raise
 * sample notification balloons, message boxes and language-file tasks. Pdf_DragOver and Pdf_Drop
 * work as a pair: the first refuses any drag that holds a non-PDF path, and the second hands the
 * dropped paths to the OpenDocumentsModelView expected in DataContext. Most balloon handlers build
 * a popup, attach or pass in a BalloonModel, and give it to C.N.Balloon with a display time in
 * milliseconds and a slide animation. The update button clears stored ignore entries before it
 * queues the API call on the thread pool.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using AbGui;
using PDFCompressor.ViewModel;
using AbSettings;
using System.Windows.Controls.Primitives;
using AbGui.Controls.NotifyIcon;
using AbGui.NotifyIcon;
using AbGui.InternalMessageBox;
using AbSettingsKeeper;
using System.Windows.Media.Imaging;

namespace PDFCompressor.Controls
{
    /// <summary>
    /// Interaction logic for Overview.xaml
    /// </summary>
    public partial class Overview : UserControl
    {
        /// <summary>
        /// View model holding the read-me text for binding.
        /// </summary>
        internal class OverviewModel : AbSettings.ViewModelBase
        {
            private string _readMeText;

            public string ReadMeText
            {
                get { return _readMeText; }
                set
                {
                    _readMeText = value;
                    // The string passed must match the property name exactly, or bindings on
                    // ReadMeText are not told of the change.
                    InvokePropertyChanged("ReadMeText");
                }
            }

        }
        FormSwitcher m_formSwitcher;

        public Overview()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Every dropped path is passed on without an extension check here, so the filter in
        /// Pdf_DragOver is what keeps non-PDF files out. The cast requires DataContext to be an
        /// OpenDocumentsModelView and throws if it is anything else.
        /// </summary>
        private void Pdf_Drop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                // Note that you can have more than one file.
                string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
                ((OpenDocumentsModelView)DataContext).AddDocuments(files);
            }
        }

        /// <summary>
        /// Starts by assuming the drag is acceptable and clears the flag on the first path whose
        /// extension is not .PDF, or when no file list is present. Only a rejected drag sets
        /// Effects to None and marks the event handled; an accepted drag keeps its default effects.
        /// </summary>
        private void Pdf_DragOver(object sender, DragEventArgs e)
        {
            bool isPdf = true;

            // The true argument lets the data be converted to the file-drop format if it is stored
            // in another one.
            if (e.Data.GetDataPresent(DataFormats.FileDrop, true))
            {
                string[] filenames =
                      e.Data.GetData(DataFormats.FileDrop, true) as string[];
                // Example: a drag of a.pdf and b.txt stops at b.txt and rejects the whole drag,
                // because one wrong file is enough.
                foreach (string filename in filenames)
                {
                    // The extension is upper-cased with the invariant culture, so .pdf, .Pdf and
                    // .PDF all pass.
                    if (System.IO.Path.GetExtension(filename).ToUpperInvariant() != ".PDF")
                    {
                        isPdf = false;
                        break;
                    }
                }
            }
            else
                isPdf = false;

            if (!isPdf)
            {
                e.Effects = DragDropEffects.None;
                e.Handled = true;
            }
        }

        /// <summary>
        /// After a Yes answer, starts LanguageFileWriter.exe from the lang folder in the directory
        /// two levels above the application directory. Process.Start returns without waiting, so
        /// the Done message appears as soon as the tool starts, not when it finishes.
        /// </summary>
        private void copy_changes_back_Click(object sender, RoutedEventArgs e)
        {
            // Ask the user what he wants to generate
            MessageBoxResult result = MessageBox.Show("Use the changed default.lang and de.lang to put changes into Language.cs?", "Refit Language.cs file?", MessageBoxButton.YesNo);
            if (result == MessageBoxResult.Yes)
            {

                string exe = (System.IO.Directory.GetParent(AbSettings.G.GetAppDirectory()).Parent.FullName) + @"\lang\LanguageFileWriter.exe";
                System.Diagnostics.Process.Start(exe);
                MessageBox.Show("Done. \n\nReload Language.cs if Visual Studio asks you. When you have rebuilt the project the header should be different..", "Done refitting Language.cs", MessageBoxButton.OK);

            }
        }

        /// <summary>
        /// Shows a DefaultNotificationPopup for 2500 ms. No DataContext is set here, unlike in
        /// buttonLanguage_Click.
        /// </summary>
        private void notifybutton1_Click(object sender, RoutedEventArgs e)
        {
            var balloon = new DefaultNotificationPopup();

            C.N.Balloon(balloon, 2500, PopupAnimation.Slide);
        }

        /// <summary>
        /// Shows the same 2500 ms balloon as notifybutton1_Click, but with a model that supplies
        /// the language-file image and the LanguageFileUpdated text, and hides the main button.
        /// </summary>
        private void buttonLanguage_Click(object sender, RoutedEventArgs e)
        {

            var balloon = new DefaultNotificationPopup();

            BalloonModel updatesearchModel = new BalloonModel();
            updatesearchModel.ImageSourcePath = "pack://application:,,,/AbGui;component/Images/de.lang.png";
            updatesearchModel.Text = AbApi.LanguageStrings.Instance.LanguageFileUpdated;
            updatesearchModel.IsMainButtonVisible = false;

            balloon.DataContext = updatesearchModel;

            C.N.Balloon(balloon, 2500, PopupAnimation.Slide);

        }

        /// <summary>
        /// Removes every stored setting whose key starts with IgnoreNotification.Version, and tells
        /// the user first if any exist. The API call is queued only after the removal loop has
        /// finished.
        /// </summary>
        private void notifybutton2_Click(object sender, RoutedEventArgs e)
        {
            //Auf Updates checken:
            List<SettingEntry> ignoreSettings = AbSettings.G.Sk.GetEntriesThatStartWith("IgnoreNotification.Version");
            if (ignoreSettings.Count != 0)
            {
                MessageBox.Show("You ignored Updates before, these are now unignored as you clicked on search update");
                foreach (SettingEntry entry in ignoreSettings)
                {
                    AbSettings.G.Sk.RemoveEntry(entry);
                }
            }
            // The call runs on a thread-pool thread, so the click handler returns at once.
            System.Threading.ThreadPool.QueueUserWorkItem((param0) => new ApplicationTemplateApiCall().Call(false));
        }


        /// <summary>
        /// Example: a counter of 7 gives 7 % 5 = 2, so endBalloonIn is 2. A counter of 9 gives 4,
        /// so endBalloonIn is 0, which is changed to 5. For a non-negative counter the result is
        /// therefore always 1 to 5.
        /// </summary>
        private void OnSocialPopupClick(object sender, RoutedEventArgs e)
        {
            int newCnt = C.IncrementDownloadCounter();
            int nextSocialPopupCounter = newCnt % 5;
            int endBalloonIn = 4 - nextSocialPopupCounter;
            if (endBalloonIn == 0) endBalloonIn = 5;
        }


        /// <summary>
        /// Shows a network-issue balloon for 20000 ms, tagged with the key NetworkIssue. Its button
        /// command first closes the balloon and then calls tryagainpressed, so the retry runs after
        /// the popup is gone.
        /// </summary>
        private void button4_Click(object sender, RoutedEventArgs e)
        {
            AbSettings.G.log("Putting out a connection problem balloon");
            NetworkIssuePopup p = new NetworkIssuePopup(new AbGui.Controls.NotifyIcon.BalloonModel() { UniqueIgnoreKey = "NetworkIssue", ButtonToolTipText = "Ensure that this program can access the internet, then click here to try again.", Text = AbGui.LanguageStrings.Instance.NetworkIssueText, ButtonCommand = new AbGui.Commands.DelegateCommand(param => { C.N.CloseBalloon(); tryagainpressed(); }) });
            C.N.Balloon(p, 20000, PopupAnimation.Slide);
        }

        /// <summary>
        /// Runs when the retry button in the button4_Click balloon is pressed.
        /// </summary>
        private void tryagainpressed()
        {
            MessageBox.Show("Try again executed after user reports TryAgain on Popup", "YAY!");
        }

        /// <summary>
        /// After a Yes answer, creates a Language instance and writes the language files with
        /// WriteLanguageFiles(true). The closing message names de.lang and default.lang in the main
        /// project directory as the result.
        /// </summary>
        private void generate_lang_files_click(object sender, RoutedEventArgs e)
        {
            Console.WriteLine("Clicked Button!");
            // Ask the user what he wants to generate
            MessageBoxResult result = MessageBox.Show("Usually, your .lang files are empty. Do you want to generate lang files in your main directory?", "Generate Lang files?", MessageBoxButton.YesNo);
            if (result == MessageBoxResult.Yes)
            {
                Language l = new Language();
                l.WriteLanguageFiles(true);

                MessageBox.Show("de.lang and default.lang have been generated in your main project directory. \n\nPut them in your lang folder anytime to get string from there instead of the Language.cs, which also speeds up loading.", "Generate Lang files?", MessageBoxButton.OK);
            }

        }


        /// <summary>
        /// Throws and then catches a test exception, so that BugBalloonModel receives an exception
        /// with a filled-in stack trace and a long message. The bug popup stays up for 20000 ms.
        /// </summary>
        private void button5_Click(object sender, RoutedEventArgs e)
        {
            AbSettings.G.log("Putting out a bug problem balloon");
            AbGui.NotifyIcon.BugPopup p;

            try
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder("Test eXception");
                for (int nr = 0; nr < 20; nr++)
                {
                    sb.AppendLine(nr + ": THIS IS A PRETTY LONG STACKTRACE");
                }
                Exception ex = new Exception(sb.ToString());
                throw ex;
            }
            catch (Exception ex)
            {
                BugBalloonModel bugModel = new BugBalloonModel(ex);
                p = new AbGui.NotifyIcon.BugPopup(bugModel);
                C.N.Balloon(p, 20000, PopupAnimation.Slide);
            }

        }

        /// <summary>
        /// Shows the registration-success balloon for 60000 ms, with a check image and no main
        /// button. MainWindow.AppReady builds the same balloon after a new registration.
        /// </summary>
        private void button6_Click(object sender, RoutedEventArgs e)
        {
            // Registration Successful Popup after registration was successful
            DefaultNotificationPopup p = new DefaultNotificationPopup();
            BalloonModel updatesucessModel = new BalloonModel();
            updatesucessModel.Text = AbGui.LanguageStrings.Instance.RegistrationSuccessfulAppFree;
            updatesucessModel.UniqueIgnoreKey = "registrationsuccessful_appunlocked";
            updatesucessModel.IsMainButtonVisible = false;
            updatesucessModel.ImageSourcePath = "pack://application:,,,/AbGui;component/Images/Check-256.png";
            p.DataContext = updatesucessModel;
            C.N.Balloon(p, 60000, PopupAnimation.Slide);
        }


        /// <summary>
        /// Chains three IMessageBox calls through callbacks. A Yes on the question opens a box
        /// holding a MessageBoxExampleControl, and OK there reads that control back and reports its
        /// state in a third box. Each step runs only inside the previous callback, so No or Cancel
        /// ends the chain.
        /// </summary>
        private void button7_Click(object sender, RoutedEventArgs e)
        {
            // MessageBox Example Custom
            IMessageBox.Show("Do you want to see a custom MessageBox?", IMessageBoxImage.Question, MessageBoxButton.YesNo, result =>
            {
                if (result == MessageBoxResult.Yes)
                {
                    IMessageBox.Show(new MessageBoxExampleControl(), MessageBoxButton.OKCancel, result2 =>
                    {
                        if (result2 == MessageBoxResult.OK)
                        {
                            // The as cast leaves control null if IMessageBox.Control holds another
                            // type, and the text then stays "control is null".
                            MessageBoxExampleControl control = IMessageBox.Control as MessageBoxExampleControl;
                            var text = "control is null";
                            if (control != null)
                            {
                                // Checked is a nullable bool, so both null and false count as not
                                // checked. A null or empty Text is shown as " empty".
                                text = string.Format("CheckBox was {0}, Text: {1}", control.Checked.HasValue && control.Checked.Value ? "checked" : "not checked", !string.IsNullOrEmpty(control.Text) ? control.Text : " empty");
                            }
                            // The pack URI is built from the running assembly's name, so the icon
                            // loads from this assembly's Images/Icons resources.
                            BitmapImage img = new BitmapImage(new Uri("pack://application:,,,/" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ";component/Images/Icons/Bulb.ico", UriKind.Absolute));
                            IMessageBox.Show(text, img, MessageBoxButton.OK);
                        }
                    });
                }
            }
            );
        }

        private void textBoxReadme_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        /// <summary>
        /// Show opens the buy form without blocking, so this handler returns at once;
        /// MainWindow.OnWindowClosing uses ShowDialog instead.
        /// </summary>
        private void open_byscreen(object sender, RoutedEventArgs e)
        {
            new BuyFormViewer().Show();
        }
    }
}
