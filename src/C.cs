using System;
using System.Globalization;
using AbGui.Controls.NotifyIcon;
using AbSettings;
using AbSettingsKeeper;

namespace PDFCompressor
{
    /// <summary>
    /// Short access to the program's language, settings and notifications, and the trial. It keeps
    /// WPF types out of its static fields and out of the trial members.
    /// </summary>
    public static class C
    {
        private const int TrialDays = 30;

        public enum NewMajorVersionDefinedBy
        {
            HigherMajorVersionNumber
        }

        public static Language L
        {
            get { return Language.Instance; }
        }

        internal static Properties.Settings S
        {
            get { return Properties.Settings.Default; }
        }

        /// <summary>
        /// The App's "NotifyIcon" resource; null when no Application runs.
        /// </summary>
        public static NotificationScheduler N
        {
            get
            {
                return System.Windows.Application.Current == null ? null : (NotificationScheduler)System.Windows.Application.Current.TryFindResource("NotifyIcon");
            }
        }

        /// <summary>
        /// True once 30 days have passed since the install date App.InitApp records. A higher major
        /// version than the one the trial began under starts a new period. A missing install date
        /// or one in the future counts as over.
        /// </summary>
        public static bool Is30DayTrialOverCheck(NewMajorVersionDefinedBy definedBy)
        {
            if (definedBy == NewMajorVersionDefinedBy.HigherMajorVersionNumber)
            {
                int major = int.Parse(S.AppVersion.Split('.')[0], CultureInfo.InvariantCulture);
                int trialMajor = G.Sk.GetValue("SettingKeyTrialMajorVersion", -1);
                if (major > trialMajor)
                {
                    // The first check under a version records it; a later, higher one restarts.
                    if (trialMajor != -1)
                    {
                        G.Sk.SetEntry("SettingKeyVeryFirstTimeInstallDate", DateTime.Now);
                    }
                    G.Sk.SetEntry("SettingKeyTrialMajorVersion", major);
                }
            }

            return DaysToGo <= TimeSpan.Zero;
        }

        /// <summary>
        /// What is left of the 30 days, counted in whole days: 30 on the install day, never less than
        /// zero.
        /// </summary>
        public static TimeSpan DaysToGo
        {
            get
            {
                if (G.Sk.GetEntry("SettingKeyVeryFirstTimeInstallDate") == null)
                {
                    return TimeSpan.Zero;
                }

                DateTime installDate = G.Sk.GetValue("SettingKeyVeryFirstTimeInstallDate", DateTime.MinValue).ToLocalTime().Date;
                if (installDate > DateTime.Today)
                {
                    return TimeSpan.Zero;
                }

                TimeSpan left = installDate.AddDays(TrialDays) - DateTime.Today;
                return left > TimeSpan.Zero ? left : TimeSpan.Zero;
            }
        }

        /// <summary>
        /// Logs the exception and shows it in a bug balloon on the UI thread; callable from any
        /// thread.
        /// </summary>
        public static void ReportBug(Exception exception)
        {
            G.log(exception);

            if (System.Windows.Application.Current == null)
            {
                return;
            }

            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (N != null)
                {
                    N.Balloon(new AbGui.NotifyIcon.BugPopup(new BugBalloonModel(exception)), 20000, System.Windows.Controls.Primitives.PopupAnimation.Slide);
                }
            }));
        }

        /// <summary>
        /// Runs the app's API call at once. Unless silent, updates the user ignored before are
        /// offered again. A failure is logged.
        /// </summary>
        public static void CheckForUpdates(bool silent)
        {
            if (!silent)
            {
                foreach (SettingEntry entry in G.Sk.GetEntriesThatStartWith("IgnoreNotification.Version"))
                {
                    G.Sk.RemoveEntry(entry);
                }
            }

            try
            {
                new ApplicationTemplateApiCall().Call(silent);
            }
            catch (Exception e)
            {
                G.log(e);
            }
        }

        public static int IncrementDownloadCounter()
        {
            int count = G.Sk.GetValue("DownloadCounter", 0) + 1;
            G.Sk.SetEntry("DownloadCounter", count);
            return count;
        }
    }
}
