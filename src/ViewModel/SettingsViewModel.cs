/*
 * View model for the settings window, listing every language from G.GetLanguages wrapped in a
 * LanguageViewModel. It maps the selected entry to G.Language and stores the automatic-update flag
 * through G.Sk under a fixed key that defaults to true. The constructor stores itself in the
 * static Instance. AutomaticUpdatesEnabledStatic reads that field, so it needs a SettingsViewModel
 * to have been constructed first.
 */
using System;
using System.Collections.Generic;
using AbSettings;

namespace PDFCompressor.ViewModel
{
    public class SettingsViewModel : ViewModelBase
    {
        private List<LanguageViewModel> _languages;

        public SettingsViewModel()
        {
            // The most recently constructed instance replaces any earlier one.
            Instance = this;

            _languages = new List<LanguageViewModel>();
            foreach (var lang in G.GetLanguages())
            {
                _languages.Add(new LanguageViewModel(lang));
            }
        }

        public List<LanguageViewModel> Languages
        {
            get { return _languages; }
        }
        
        public LanguageViewModel Selected
        {
            get
            {
                // Entries are matched by LanguageId against G.Language, and the getter returns
                // null when none matches.
                foreach (var lang in _languages)
                {
                    if (lang.LanguageInfo.LanguageId == G.Language.LanguageId)
                        return lang;
                }

                return null;
            }

            set
            {
                // A null value throws here, since its LanguageInfo is read without a check.
                G.Language = value.LanguageInfo;
                InvokePropertyChanged("Selected");
            }
        }

        public bool AutomaticUpdatesEnabled
        {
            get
            {
                // When no stored entry exists, the getter returns true.
                return G.Sk.GetValue("AutomaticUpdatesEnabled", true);
            }

            set
            {
                G.Sk.SetEntry("AutomaticUpdatesEnabled", value);
                InvokePropertyChanged("AutomaticUpdatesEnabled");
            }
        }

        public static bool AutomaticUpdatesEnabledStatic
        {
            get
            {
                // This throws NullReferenceException if no SettingsViewModel has been created yet.
                return Instance.AutomaticUpdatesEnabled;
            }
        }

        /// <summary>
        /// returns version as string "$year ($version)"
        /// </summary>
        public string Version
        {
            get { return String.Format("{0} ({1})", G.S.Year, G.S.AppVersion); }
        }

        public static string VersionInfo
        {
            get
            {
                // With a non-empty revision the result is "Version " followed by four
                // comma-separated values with no spaces. Otherwise only AppVersion is returned.
                if (!string.IsNullOrEmpty(C.S.HudsonSVNRevision))
                    return string.Format("Version {0},{1},{2},{3}", C.S.AppVersion, C.S.HudsonBuildNumber, C.S.HudsonSVNRevision, C.S.HudsonBuildID);
                else
                    return C.S.AppVersion;
            }
        }

        public static SettingsViewModel Instance;
    }
}
