// Replacement for the framework assemblies AbCommons and AbWpfRegistration, which can't be had here.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using AbSettings;

namespace AbCommons.Enums
{
    public enum LicenseTypeEnum
    {
        LimitedDemo
    }
}

namespace AbCommons.Collections
{
    public static class DictionaryHelper
    {
        /// <summary>The key=value arguments; the expected keys are those the app reads.</summary>
        public static Dictionary<string, string> CommandLineArgsToDictionary(string[] args, List<string> expectedKeys)
        {
            var result = new Dictionary<string, string>();
            foreach (string arg in args)
            {
                int split = arg.IndexOf('=');
                if (split > 0)
                    result[arg.Substring(0, split)] = arg.Substring(split + 1);
            }
            return result;
        }
    }
}

namespace AbCommons.Internet
{
    public static class InternetTools
    {
        public static void OpenURL(string url)
        {
            AbGui.Helper.CreateProcess(url);
        }
    }
}

namespace AbCommons.BugReports
{
    public class ExceptionInfo
    {
        public ExceptionInfo(Exception exception)
        {
            Text = exception.ToString();
        }

        public string Text { get; private set; }
    }

    public class AppInfo
    {
        public string Name { get; } = G.S.AppName;
        public string Version { get; } = G.S.AppVersion;
    }

    public class ClientOS
    {
        public string Version { get; } = Environment.OSVersion.VersionString;
    }

    /// <summary>What a bug report tells; there is no bug server, so it is only logged.</summary>
    public class BugReport
    {
        private readonly string _text;

        public BugReport(ExceptionInfo exception, object userData, AppInfo app, ClientOS os)
        {
            _text = string.Format("{0} {1} on {2}: {3}", app.Name, app.Version, os.Version, exception.Text);
        }

        public override string ToString()
        {
            return _text;
        }
    }
}

namespace AbWpfRegistration
{
    /// <summary>
    /// Stand-in for the sign-in service: it shows no dialog and lets the program start;
    /// nobody is ever newly registered.
    /// </summary>
    public static class AbWpfRegistration
    {
        public static bool NewlyRegistered
        {
            get { return false; }
        }

        public static bool ShowRegistrationDialogIfNecessary(AbFlexTrans.LanguageInfo language, AbSettingsKeeper.SettingsKeeper settingsKeeper, string affiliate, string appName)
        {
            return true;
        }
    }
}

namespace AbGui
{
    public static class Helper
    {
        /// <summary>Starts the file, folder or link; a failure is logged.</summary>
        public static void CreateProcess(string fileName)
        {
            try
            {
                Process.Start(fileName);
            }
            catch (Exception e)
            {
                G.log(e);
            }
        }
    }

    /// <summary>The framework's own texts.</summary>
    public class LanguageStrings
    {
        private static LanguageStrings _instance;

        public static LanguageStrings Instance
        {
            get { return _instance ?? (_instance = LanguageFactory.Filled(new LanguageStrings(), "AbCore.AbGui.")); }
        }

        [System.ComponentModel.DefaultValue("Thank you for registering. The program is unlocked.")]
        public string RegistrationSuccessfulAppFree { get; set; }

        [System.ComponentModel.DefaultValue("No connection to the internet.")]
        public string NetworkIssueText { get; set; }
    }
}

namespace AbGui.Models
{
    /// <summary>Counts events in the settings; there is no analytics server.</summary>
    public static class Analytics
    {
        public static void IncrementOnce(string key, int count)
        {
            G.Sk.SetEntry("Analytics." + key, G.Sk.GetValue("Analytics." + key, 0) + count);
        }
    }
}

namespace AbGui.Converters
{
    public class StringToLocalizedStringFormatConverter
    {
        /// <summary>The type whose texts conversions use.</summary>
        public static Type DefaultLanguageTypeToApplyToConversions { get; set; }
    }
}
