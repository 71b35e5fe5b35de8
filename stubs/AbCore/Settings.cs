// Replacement for the framework assemblies AbSettings and AbSettingsKeeper, which can't be had here:
// the application's settings, its settings file, its log and its languages.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using AbFlexTrans;
using AbSettingsKeeper;

namespace AbSettings.Properties
{
    /// <summary>The framework's settings; App copies its own same-named settings onto them.</summary>
    public class Settings
    {
        public static readonly Settings Default = new Settings();

        public string AppName { get; set; }
        public string AppVersion { get; set; }
        public string ApplicationTitle { get; set; }
        public string UpdateAppName { get; set; }
        public string Year { get; set; }
        public string BuyLink_de { get; set; }
        public string BuyLink_en { get; set; }
        /// <summary>Where AbApiCall sends its calls; none by default.</summary>
        public string ApiUrl { get; set; }
    }
}

namespace AbSettings
{
    public class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void InvokePropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>Reads the version from the info.plist beside the program.</summary>
    public class UpdateableInfoProvider
    {
        /// <summary>The number in the file's first integer element; -1 without the file.</summary>
        public int InfoVersion
        {
            get
            {
                string path = Path.Combine(G.GetAppDirectory(), "info.plist");
                if (!File.Exists(path))
                    return -1;
                var element = XDocument.Load(path).Descendants("integer").FirstOrDefault();
                return element == null ? -1 : int.Parse(element.Value, CultureInfo.InvariantCulture);
            }
        }
    }

    /// <summary>The framework's globals.</summary>
    public static class G
    {
        private static readonly object LogLock = new object();
        private static SettingsKeeper _sk;
        private static LanguageInfo _language;

        public static Properties.Settings S
        {
            get { return Properties.Settings.Default; }
        }

        public static readonly Dictionary<string, string> S_OtherSettings = new Dictionary<string, string>();

        public static readonly UpdateableInfoProvider U = new UpdateableInfoProvider();

        public static AbCommons.Enums.LicenseTypeEnum LicenseType { get; set; }

        public static string Affiliate { get; set; } = string.Empty;

        public static event EventHandler CurrentLanguageChanged;

        /// <summary>The app's settings file under the user's local application data.</summary>
        public static SettingsKeeper Sk
        {
            get
            {
                lock (LogLock)
                {
                    if (_sk == null)
                        _sk = new SettingsKeeper(ManagerType.File, S.AppName, false);
                    return _sk;
                }
            }
        }

        internal static string GetLocalAppDataPath()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), S.AppName ?? string.Empty);
        }

        public static string GetAppDirectory()
        {
            return AppDomain.CurrentDomain.BaseDirectory;
        }

        public static string GetLogFilePath()
        {
            return Path.Combine(GetLocalAppDataPath(), "log.txt");
        }

        /// <summary>Ends with a separator, so a file name can be appended.</summary>
        public static string GetLocalAppDataLangPath()
        {
            return Path.Combine(GetLocalAppDataPath(), "lang") + Path.DirectorySeparatorChar;
        }

        public static void log(string message)
        {
            lock (LogLock)
            {
                Directory.CreateDirectory(GetLocalAppDataPath());
                File.AppendAllText(GetLogFilePath(), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture) + " " + message + Environment.NewLine);
            }
        }

        public static void log(Exception exception)
        {
            log(exception.ToString());
        }

        /// <summary>The .lang files in the app's lang folder and in the local lang folder.</summary>
        public static List<LanguageInfo> GetLanguages()
        {
            var languages = new List<LanguageInfo>();
            foreach (string folder in new[] { Path.Combine(GetAppDirectory(), "lang"), GetLocalAppDataLangPath() })
            {
                if (Directory.Exists(folder))
                    languages.AddRange(Directory.GetFiles(folder, "*.lang").OrderBy(f => f).Select(AbFlexTrans.AbFlexTrans.LoadFromFile));
            }
            return languages;
        }

        /// <summary>
        /// At first the remembered language, else the one of the system culture, else default.lang.
        /// Setting it remembers the choice and raises CurrentLanguageChanged.
        /// </summary>
        public static LanguageInfo Language
        {
            get
            {
                if (_language == null)
                {
                    var languages = GetLanguages();
                    string remembered = Sk.GetValue("Language", string.Empty);
                    _language = languages.FirstOrDefault(l => l.LanguageId == remembered)
                        ?? languages.FirstOrDefault(l => l.LanguageCultureName == CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
                        ?? languages.FirstOrDefault(l => l.LanguageId == "default")
                        ?? new LanguageInfo { LanguageId = "default", LanguageName = "English", LanguageCultureName = "en" };
                }
                return _language;
            }
            set
            {
                _language = value;
                Sk.SetEntry("Language", value.LanguageId);
                var handler = CurrentLanguageChanged;
                if (handler != null)
                    handler(null, EventArgs.Empty);
            }
        }
    }

    /// <summary>Fills objects' text properties from the current language.</summary>
    public static class LanguageFactory
    {
        /// <summary>
        /// Each writable string property gets the entry prefix+name, else its German text when the
        /// language is German, else its DefaultValue.
        /// </summary>
        public static void FillInstance(Type type, object instance, string prefix)
        {
            bool german = G.Language.LanguageCultureName == "de";
            foreach (var property in type.GetProperties().Where(p => p.PropertyType == typeof(string) && p.CanWrite))
            {
                string value = G.Language.GetEntry(prefix + property.Name);
                if (string.IsNullOrEmpty(value) && german)
                    value = property.GetCustomAttributes(typeof(GermanAttribute), false).Cast<GermanAttribute>().Select(a => a.Value).FirstOrDefault();
                if (string.IsNullOrEmpty(value))
                    value = property.GetCustomAttributes(typeof(DefaultValueAttribute), false).Cast<DefaultValueAttribute>().Select(a => a.Value as string).FirstOrDefault();
                property.SetValue(instance, value, null);
            }
        }

        internal static T Filled<T>(T instance, string prefix)
        {
            FillInstance(typeof(T), instance, prefix);
            return instance;
        }

        /// <summary>Sets each named member of the view model to its key's entry.</summary>
        public static void LocalizeVMFields(object vm, Type languageType, Dictionary<string, string> memberToKey)
        {
            foreach (var pair in memberToKey)
                vm.GetType().GetProperty(pair.Key).SetValue(vm, G.Language.GetEntry(pair.Value), null);
        }
    }
}

namespace AbSettingsKeeper
{
    public enum ManagerType
    {
        File,
        Memory
    }

    public class SettingEntry
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }

    /// <summary>Key/value settings, kept in a file for the app or in memory only.</summary>
    public class SettingsKeeper
    {
        private readonly Dictionary<string, SettingEntry> _entries = new Dictionary<string, SettingEntry>();
        private readonly string _file;

        public SettingsKeeper(ManagerType type, string appName, bool readOnly)
        {
            if (type == ManagerType.Memory)
                return;
            _file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), appName ?? string.Empty, "settings.xml");
            if (File.Exists(_file))
            {
                foreach (var element in XDocument.Load(_file).Root.Elements("entry"))
                    _entries[(string)element.Attribute("key")] = new SettingEntry { Key = (string)element.Attribute("key"), Value = (string)element.Attribute("value") };
            }
        }

        public SettingEntry GetEntry(string key)
        {
            lock (_entries)
            {
                SettingEntry entry;
                return _entries.TryGetValue(key, out entry) ? entry : null;
            }
        }

        /// <summary>Stores the value in the invariant culture (dates round-trip) and saves at once.</summary>
        public void SetEntry(string key, object value)
        {
            string text = value is DateTime ? ((DateTime)value).ToString("o", CultureInfo.InvariantCulture) : Convert.ToString(value, CultureInfo.InvariantCulture);
            lock (_entries)
            {
                _entries[key] = new SettingEntry { Key = key, Value = text };
                Save();
            }
        }

        public T GetValue<T>(string key, T defaultValue)
        {
            var entry = GetEntry(key);
            if (entry == null)
                return defaultValue;
            if (typeof(T) == typeof(DateTime))
                return (T)(object)DateTime.Parse(entry.Value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            return (T)Convert.ChangeType(entry.Value, typeof(T), CultureInfo.InvariantCulture);
        }

        public List<SettingEntry> GetEntriesThatStartWith(string prefix)
        {
            lock (_entries)
                return _entries.Values.Where(e => e.Key.StartsWith(prefix, StringComparison.Ordinal)).ToList();
        }

        public void RemoveEntry(SettingEntry entry)
        {
            lock (_entries)
            {
                _entries.Remove(entry.Key);
                Save();
            }
        }

        private void Save()
        {
            if (_file == null)
                return;
            Directory.CreateDirectory(Path.GetDirectoryName(_file));
            new XElement("settings", _entries.Values.Select(e => new XElement("entry", new XAttribute("key", e.Key), new XAttribute("value", e.Value ?? string.Empty)))).Save(_file);
        }
    }
}

namespace AbSettingsKeeper.Managers
{
    public class LanguageManager
    {
        public static LanguageManager Instance { get; private set; }

        public static void InitializeLanguageManager(SettingsKeeper settingsKeeper)
        {
            Instance = new LanguageManager();
        }

        public List<AbFlexTrans.LanguageInfo> GetSupportedLanguages()
        {
            return AbSettings.G.GetLanguages();
        }
    }
}
