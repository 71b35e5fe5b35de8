using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Threading;
using System.Diagnostics;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Forms;
using AbGui;
using AbSettings;
using AbSettings.Properties;
using AbApi;
using AbCommons.Collections;
using AbGui.NotifyIcon;

namespace PDFCompressor
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : System.Windows.Application
    {
        /// <summary>
        /// This is set when the App type is initialised; the startup logs measure their timings
        /// from this value.
        /// </summary>
        public static DateTime startupTime = DateTime.Now; // for debugging

        private static Mutex s_mutex;

        // saves all command line parameters in a dictionary.
        public static Dictionary<string, string> CommandLineParameters;

        #region Constructors

        /// <summary>
        /// Copies each string setting of this assembly onto a same-named AbSettings property. Names
        /// with no match go into S_OtherSettings. Settings that are not strings are skipped. Only
        /// NullReferenceException is caught here; any other exception leaves App unusable as a
        /// TypeInitializationException.
        /// </summary>
        static App()
        {
            try
            {
                foreach (SettingsProperty sp in PDFCompressor.Properties.Settings.Default.Properties) // go through all settings that exist in this assembly
                {
                    // We cannot handle non-string yet
                    if (sp.PropertyType != typeof(System.String))
                        continue;

                    // Check if a setting with the same name existst in AbSettings.Properties.Settings.Default
                    Type t = typeof(AbSettings.Properties.Settings);
                    if (t.GetProperty(sp.Name) != null)
                    {
                        // there is already a setting with the same name. Copy the value into it.
                        var copyPropertyInfo = typeof(AbSettings.Properties.Settings).GetProperty(sp.Name);
                        // The value copied is the setting's DefaultValue, not a value the user has
                        // saved.
                        copyPropertyInfo.SetValue(AbSettings.Properties.Settings.Default, sp.DefaultValue, null);
                        continue;
                    }

                    // There is no setting that already has the same name
                    // --> So save our new setting from this assembly in the OtherSettings dictionary.
                    AbSettings.G.S_OtherSettings.Add(sp.Name, sp.DefaultValue as string); // only Strings atm

                }

                // LicenseType is set only after the loop, so an exception inside the loop leaves
                // it unset.
                AbSettings.G.LicenseType = AbCommons.Enums.LicenseTypeEnum.LimitedDemo;
            }
            catch (NullReferenceException nre)
            {
                AbSettings.G.log("Something is WRONG. Do you have the project AbCore.AbSettings referenced in your project?");
                AbSettings.G.log(nre.Message);
                AbSettings.G.log(nre.StackTrace);
            }

        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// The name is a fixed prefix plus AppName, so all instances of the same app share one
        /// name. AppName is read each time the property is used.
        /// </summary>
        private static string MUTEXNAME
        {
            get { return "Obrotia." + AbSettings.G.S.AppName; }
        }
        #endregion Properties


        /// <summary>
        /// Order matters here: Instance and the exception handlers are set up before the
        /// command-line commands run, which may shut the app down, and before InitApp.
        /// </summary>
        private void Application_Startup(object sender, System.Windows.StartupEventArgs e)
        {
            CommandLineParameters = DictionaryHelper.CommandLineArgsToDictionary(e.Args, new List<string> { "expectedKeyValueKeyName1", "anotherExpectedKey" });
            Instance = this;

            //
            // load all needed instances and create them.
            //
            Language language = (Language)this.FindResource("static_language");
            AbGui.Controls.NotifyIcon.NotificationScheduler notifyIcon = (AbGui.Controls.NotifyIcon.NotificationScheduler)this.FindResource("NotifyIcon");

            AbSettings.G.log("Logging initialised!");

            // Show unhandled exceptions
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
            this.Dispatcher.UnhandledException += new DispatcherUnhandledExceptionEventHandler(Dispatcher_UnhandledException);
            System.Windows.Forms.Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);

            AbSettings.G.log("Static initialization took: " + (DateTime.Now - startupTime).TotalMilliseconds + "ms");

            if (AbSettings.G.U.InfoVersion == -1)
            {
                AbSettings.G.log("No updateableinfoprovider as info.plist given");
            }
            else
            {
                AbSettings.G.log($"InfoVersion = {AbSettings.G.U.InfoVersion}");
            }

            AbApi.CommandLineApi.ExecuteCommandLineCommandsAndShutdownIfNecessary(e.Args);

            InitApp();
        }

        /// <summary>
        /// The API call runs on a pool thread, and its exceptions are caught and logged there, so
        /// they never reach CurrentDomain_UnhandledException.
        /// </summary>
        public void InitApp()
        {

            // call the api to download lang infos here in a background thread
            System.Threading.ThreadPool.QueueUserWorkItem(param0 =>
            {
                try
                {
                    AbApi.AbApiCall api = new ApplicationTemplateApiCall();
                    api.Call(false);

                }
                catch (Exception er)
                {
                    AbSettings.G.log(er);
                }
            });

            AbSettings.G.log("AbAPICall initialization finished after: " + (DateTime.Now - startupTime).TotalMilliseconds + "ms");

            AbSettings.G.log(AbSettings.G.Language.GetEntry("AbCore.AbUpdater.MessageConnect"));

            // AppName and AppVersion are required. ApplicationTitle and UpdateAppName fall back to
            // AppName, and SetForegroundWindow looks the window up by ApplicationTitle.
            if (string.IsNullOrEmpty(AbSettings.G.S.AppName))
            {
                throw new ApplicationException("Settings.AppName may not be empty");
            }

            if (string.IsNullOrEmpty(AbSettings.G.S.AppVersion))
            {
                throw new ApplicationException("Settings.AppVersion may not be empty");
            }
            if (string.IsNullOrEmpty(AbSettings.G.S.ApplicationTitle))
            {
                AbSettings.G.S.ApplicationTitle = AbSettings.G.S.AppName;
            }
            if (string.IsNullOrEmpty(AbSettings.G.S.UpdateAppName))
            {
                AbSettings.G.S.UpdateAppName = AbSettings.G.S.AppName;
            }

            AbSettings.G.log("Logging initialize");

            // A missing key returns the default true, so only the very first run records the
            // install date.
            bool isFirstTimeInstall = AbSettings.G.Sk.GetValue("SettingKeyIsVeryFirstTimeInstall", true);
            if (isFirstTimeInstall)
            {
                AbSettings.G.Sk.SetEntry("SettingKeyVeryFirstTimeInstallDate", DateTime.Now);
                AbSettings.G.Sk.SetEntry("SettingKeyIsVeryFirstTimeInstall", false);
            }

            // if yes--> stop
            if (C.Is30DayTrialOverCheck(C.NewMajorVersionDefinedBy.HigherMajorVersionNumber))
            {
                BuyFormViewer a = new BuyFormViewer();
                a.ShowDialog();
                System.Windows.Application.Current.Shutdown();
            }

            AbSettings.G.log("Trial Ended check over after: " + (DateTime.Now - startupTime).TotalMilliseconds + "ms");
            AbSettings.G.log("Trial will end in: " + (C.DaysToGo.Days) + " days");

            WpfSingleInstance.Make(MUTEXNAME, this);
        }

        public static void CheckForUpdatesRemovingIgnoreEntries()
        {
            C.CheckForUpdates(false);
        }

        #region Instance / App entry point      
        /// <summary>
        /// Returns current running instance to allow to call instance methods and properties from
        /// everywhere
        /// </summary>
        public static App Instance { get; private set; }

        [System.Runtime.InteropServices.DllImport("user32", SetLastError = true)]
        public static extern bool SetForegroundWindow(IntPtr hwnd);

        public static bool SetForegroundWindow(Window window)
        {
            return SetForegroundWindow(new System.Windows.Interop.WindowInteropHelper(window).Handle);
        }

        [System.Runtime.InteropServices.DllImport("user32.dll", SetLastError = true)]
        static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        /// <summary>
        /// Finds the window by the title in ApplicationTitle and tries once more if the first
        /// lookup returns zero.
        /// </summary>
        public static bool SetForegroundWindow()
        {
            // Actually, we look for the dialog parent to bring to foreground
            IntPtr processWindowHandle = FindWindow(null, AbSettings.G.S.ApplicationTitle);

            // Sometimes, you just have to try it again. No idea why
            if (IntPtr.Zero == processWindowHandle)
            {
                processWindowHandle = FindWindow(null, AbSettings.G.S.ApplicationTitle);
            }

            return SetForegroundWindow(processWindowHandle);
        }

        /// <summary>
        /// Whenever an unhandled exception is thrown
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Dispatcher_UnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            // prevent crash
            e.Handled = true;

            System.Threading.Thread.Sleep(2000);

            // report it
            C.ReportBug(e.Exception);
        }
        private void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            C.ReportBug(e.Exception);
        }

        /// <summary>
        /// Whenever an unhandled exception is thrown
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            C.ReportBug((Exception)e.ExceptionObject);
        }


        #endregion - Instance / App entry point -


        #region General Functions
        /// <summary>
        /// ReleaseMutex throws when the calling thread does not own the mutex; that case and every
        /// other failure are swallowed here.
        /// </summary>
        internal static void ReleaseMyMutex()
        {
            try
            {
                if (s_mutex != null)
                    s_mutex.ReleaseMutex();
            }
            catch (Exception)
            {
                // the mutex got lost, for example if the app was killed as we tried
                // to hide it good luck
            }
        }


        private void Application_Exit(object sender, ExitEventArgs e)
        {
            ForceQuitNow();
        }

        /// <summary>
        /// Order: release the mutex, log, hide and dispose C.N, then kill the process from a pool
        /// thread after 500 ms. The kill ends the process even if other threads are still running.
        /// If any earlier step in the try throws, the kill is never queued.
        /// </summary>
        private void ForceQuitNow()
        {
            //release our mutex
            ReleaseMyMutex();
            AbSettings.G.log("Exit");

            try
            {
                if (C.N != null)
                {
                    C.N.Visibility = System.Windows.Visibility.Collapsed;
                    C.N.Dispose();
                }


                ThreadPool.QueueUserWorkItem(param0 =>
                {
                    Thread.Sleep(500);
                    Process.GetCurrentProcess().Kill();
                });


            }
            catch
            {
            }
        }
        #endregion General Functions

    }


}
