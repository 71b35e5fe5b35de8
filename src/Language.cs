/*
 * Holds the application's localized UI strings as bindable string properties and keeps them in
 * step with the current language. Construction hands the instance to LanguageFactory.FillInstance
 * and then raises PropertyChanged for every public instance property. The same refresh is
 * subscribed to G.CurrentLanguageChanged. WriteLanguageFiles reads the English DefaultValue and
 * the GermanAttribute text of each writable string property, fills empty properties from the
 * English default, and merges both sets into .lang files. The remaining methods turn the
 * lowercased culture name into language checks and into per-language lookups on the Settings class
 * by reflection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using AbSettings;
using AbSettingsKeeper;
using AbSettingsKeeper.Managers;
using AbFlexTrans;
using PDFCompressor.Properties;
using PDFCompressor.ViewModel;
using AbGui.Converters;

namespace PDFCompressor
{
    /// <summary>
    /// Bindable source for localized strings; it raises PropertyChanged after a refresh so data
    /// bindings re-read the texts.
    /// </summary>
    public class Language : INotifyPropertyChanged
    {
        #region Constructor
        /// <summary>
        /// Runs once, before the first instance is created or any static member is used, so the
        /// converter already refers to this type when the first binding converts a string.
        /// </summary>
        static Language()
        {
            StringToLocalizedStringFormatConverter.DefaultLanguageTypeToApplyToConversions = typeof(Language);
        }
        /// <summary>
        /// Names of all public instance properties, collected at field initialization of each
        /// instance. This includes read-only ones such as VersionInfo, LanguageInfo and HasManual,
        /// so a full refresh notifies those too, and WriteLanguageFiles has to filter down to
        /// writable strings itself.
        /// </summary>
        string[] m_properties = (typeof(Language).GetProperties(BindingFlags.Public | BindingFlags.Instance) .Select(item => item.Name).ToArray());

        /// <summary>
        /// Every construction replaces the shared instance returned by Instance and adds its own
        /// handler to G.CurrentLanguageChanged, which repeats the fill-and-notify step for this
        /// object.
        /// </summary>
        public Language()
        {
            // The fill comes before allPropertyChanged so that bindings re-read the properties
            // only after FillInstance has run on this object.
            LanguageFactory.FillInstance(typeof (Language), this, "");
            allPropertyChanged();
            _instance = this;

            G.CurrentLanguageChanged += new EventHandler(delegate(object sender, EventArgs e)
            {   
                LanguageFactory.FillInstance(typeof(Language), this, "");
                allPropertyChanged();
            });
        }
        #endregion

        #region PropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for one property name; with no subscribers nothing happens.
        /// </summary>
        void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        /// <summary>
        /// Notifies once per name in m_properties, in reflection order, so one refresh produces one
        /// event per public property.
        /// </summary>
        void allPropertyChanged()
        {
            foreach(string info in m_properties)
            {
                NotifyPropertyChanged(info);
            }
        }
        #endregion

        public string VersionInfo
        {
            get{ return SettingsViewModel.VersionInfo;}
        }
        private static Language _instance;
        /// <summary>
        /// Lazily creates the shared instance on first access. The constructor already assigns
        /// _instance and subscribes a refresh, so a first access through this getter leaves two
        /// handlers attached. One is the constructor's, bound to the new object. The other is the
        /// one below, which reads _instance when the event fires and so follows whichever object
        /// the field holds at that time.
        /// </summary>
        public static Language Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new Language();
                    G.CurrentLanguageChanged += new EventHandler(delegate(object sender, EventArgs e)
                    {
                        LanguageFactory.FillInstance(typeof(Language), _instance, "");
                        _instance.allPropertyChanged();
                    });
                }
                return _instance;
            }

            private set
            {
                _instance = value;
            }
        }

        public LanguageInfo LanguageInfo
        {
            get { return G.Language; }
        }

        /// <summary>
        /// Collects English and German texts from the attributes on every writable string property,
        /// fills empty properties from the English default, writes the merged .lang files and
        /// finally notifies all properties. With fromApplication false, the LanguageManager is set
        /// up with an in-memory SettingsKeeper for G.S.AppName; that setup sits inside the loop and
        /// runs once per qualifying property.
        /// </summary>
        public void WriteLanguageFiles(bool fromApplication = false)
        {
			try
            {
                Dictionary<string, string> EnglishAttributeEntries = new Dictionary<string, string>();
                Dictionary<string, string> GermanAttributeEntries = new Dictionary<string, string>();

                foreach (string item in m_properties)
                {
                    // Only settable string properties take part, which excludes computed ones such
                    // as VersionInfo even though they are in m_properties.
                    if (typeof(Language).GetProperty(item).PropertyType == typeof (string) &&
                        typeof(Language).GetProperty(item).CanWrite)
                    {
						// Sets the property from G.Language.GetEntry for its name first, so the
						// value read back below is whatever that lookup returned.
						typeof(Language).GetProperty(item).SetValue(this, G.Language.GetEntry(item), null);

                        if (!fromApplication)
                        {
                            LanguageManager.InitializeLanguageManager(new SettingsKeeper(ManagerType.Memory,
                                                                                         G.S.AppName,
                                                                                         true));
                            LanguageManager.Instance.GetSupportedLanguages();
                        }

                        string value = (string) typeof(Language).GetProperty(item).GetValue(this, null);

						// Attributes are looked up without inheritance; DefaultValueAttribute
						// allows only one use per member, so Length == 1 means it is present.
						object[] attributes = typeof(Language).GetProperty(item).GetCustomAttributes(typeof(DefaultValueAttribute), false);
                        object[] attributesGerman = typeof(Language).GetProperty(item).GetCustomAttributes(typeof(GermanAttribute), false);

                        string defaultAttributeValue = null;

                        if (attributes.Length == 1)
                        {
                            DefaultValueAttribute dva = (DefaultValueAttribute) attributes[0];
                            defaultAttributeValue = (string) dva.Value;

                            // Example: if the lookup gives null or "" for MsgBox_Yes, the property
                            // is set to "Yes". The English dictionary gets the attribute text
                            // either way, not the looked-up value.
                            if (string.IsNullOrEmpty(value))
                            {
                                G.log((string.Format("PROPERTY {0} NOT SET! Replacing with DefaultValue ", defaultAttributeValue)));
                                typeof(Language).GetProperty(item).SetValue(this, defaultAttributeValue, null);
                            }

                            EnglishAttributeEntries.Add(item, (string) ((DefaultValueAttribute) attributes[0]).Value);
                        }

                        if (attributesGerman.Length == 1)
                        {
                            // A property with a German text but no DefaultValue still lands in the
                            // German dictionary, so the two dictionaries need not hold the same
                            // keys.
                            GermanAttributeEntries.Add(item, ((GermanAttribute)attributesGerman[0]).Value);
                        }
                    }
                }
				
                writeAttributeValuesToLangFiles(EnglishAttributeEntries, GermanAttributeEntries);
            }
            catch (Exception ex)
            {
                // Any failure is passed to G.log and rethrown with its original stack, and
                // allPropertyChanged below is then skipped. A default.lang written before a
                // failure in the German step stays written.
                G.log((ex.Message));
                throw;
            }

            allPropertyChanged();
        }

        /// <summary>
        /// Merges each dictionary into its source file under &lt;current directory&gt;\lang and
        /// writes the result two directories above the current directory (../../default.lang,
        /// ../../de.lang), not back to the file it read. A set is skipped when it is empty or its
        /// source file does not exist.
        /// </summary>
        private void writeAttributeValuesToLangFiles(Dictionary<string, string> EnglishAttributeEntries, Dictionary<string, string> GermanAttributeEntries)
        {
            //settings from attributes, wenn noch nicht vorhanden
            string defaultLangFile = System.IO.Path.Combine(new string[] { System.IO.Directory.GetCurrentDirectory() + @"\lang\default.lang" });
            // Path.Combine with a single element returns that element unchanged, so the path is
            // the plain concatenation of the current directory and \lang\default.lang.
            if (EnglishAttributeEntries.Count > 0 && System.IO.File.Exists(defaultLangFile))
            {
                LanguageInfo languageInfo = AbFlexTrans.AbFlexTrans.LoadFromFile(defaultLangFile);
                foreach (KeyValuePair<string, string> entry in EnglishAttributeEntries)
                {
                    // Keys ending in "immutable" or "nochange", compared lowercased, are added
                    // only when the file has no non-empty entry, so an existing file value is
                    // kept. All other keys are overwritten with the attribute text. Example: a key
                    // "Title_NoChange" with a value in the file keeps it, while "MainWindow_Title"
                    // becomes "The Template".
                    if (entry.Key.ToLower().EndsWith("immutable") || entry.Key.ToLower().EndsWith("nochange"))
                    {
                        string currententry = languageInfo.GetEntry(entry.Key);
                        if (string.IsNullOrEmpty(currententry))
                        {
                            languageInfo.Entries.Add(entry.Key, entry.Value);
                        }
                    }
                    else
                        languageInfo.Entries[entry.Key] = entry.Value;
                }

                // Relative to the current directory, so the target location moves if the process
                // starts elsewhere.
                const string dateiPfad = @"../../default.lang";
                AbFlexTrans.AbFlexTrans.WriteToFile(languageInfo, dateiPfad);
            }

            //set translations in .lang file
            string currentLang = System.IO.Path.Combine(new string[] { System.IO.Directory.GetCurrentDirectory() + @"\lang\de.lang" });
            if (GermanAttributeEntries.Count > 0 && System.IO.File.Exists(currentLang))
            {
                const string fileName = @"../../de.lang";
                // Reads the same path as currentLang, built a second time.
                LanguageInfo languageInfo = AbFlexTrans.AbFlexTrans.LoadFromFile(System.IO.Directory.GetCurrentDirectory() + @"\lang\de.lang");
                foreach (KeyValuePair<string, string> entry in GermanAttributeEntries)
                {
                    // Same keep-or-overwrite rule as for default.lang.
                    if (entry.Key.ToLower().EndsWith("immutable") || entry.Key.ToLower().EndsWith("nochange"))
                    {
                        string currententry = languageInfo.GetEntry(entry.Key);
                        if (string.IsNullOrEmpty(currententry))
                        {
                            languageInfo.Entries.Add(entry.Key, entry.Value);
                        }
                    }
                    else
                        languageInfo.Entries[entry.Key] = entry.Value;
                }

                AbFlexTrans.AbFlexTrans.WriteToFile(languageInfo, fileName);
            }
        }

        public bool IsEnglish()
        {
            // Compares the whole lowercased culture name, so "EN" matches but "en-US" becomes
            // "en-us" and does not. A null name gives false.
            return !string.IsNullOrEmpty(GetLanguageShortLettersLowercase()) && GetLanguageShortLettersLowercase() == "en";
        }

        public bool IsGerman()
        {
            return !string.IsNullOrEmpty(GetLanguageShortLettersLowercase()) && GetLanguageShortLettersLowercase() == "de";
        }
        /// <summary>
        /// Goes through Instance, so calling it can create the shared instance and subscribe its
        /// refresh handlers.
        /// </summary>
        public static bool IsGermanStatic()
        {
            return !string.IsNullOrEmpty(Instance.GetLanguageShortLettersLowercase()) && Instance.GetLanguageShortLettersLowercase() == "de";
        }

        /// <summary>
        /// Gibt die aktuelle Sprache als 2-Buchstaben-Code zurück
        /// </summary>
        /// <returns>Sprache als 2-Buchstaben-Code</returns>
        public string GetLanguageShortLettersLowercase()
        {
            // Returns the full culture name lowercased, without shortening it. Returns null when
            // G.Language or its culture name is missing, which the callers here treat as no match
            // or as a failed lookup.
            if (G.Language == null || G.Language.LanguageCultureName == null)
                return null;
            return G.Language.LanguageCultureName.ToLower();
        }


		/// <summary>
		/// The string properties below each carry an English DefaultValue and a GermanAttribute,
		/// and WriteLanguageFiles reads both by reflection. The property name is the .lang key, so
		/// renaming a property changes its key.
		/// </summary>
		[GermanAttribute("Ich nutze CCFinder, um kostenlose und frei nutzbare Bilder herunterladen - und es funktioniert super :-)")]
		[DefaultValue("I use CCFinder to download pictures that are free to use - and it works great :-)")]
		public string SocialBallon_SocialMessage { get; set; }

		[DefaultValue("Free-to-use pictures")]
		[GermanAttribute("Frei nutzbare Bilder")]
		public string SocialBallon_SocialTitle { get; set; }

		/// <summary>
		/// {0} is a format placeholder, so this text must be formatted with one argument.
		/// </summary>
		[GermanAttribute("{0} existiert bereits. Soll die Datei überschrieben werden?")]
		[DefaultValue("{0} already exists. Overwrite?")]
		public string ShouldOverwrite { get; set; }

		[DefaultValue("The Template")]
		[GermanAttribute("Die Vorlage")]
		public string MainWindow_Title { get; set; }

        [GermanAttribute("Die Testversion ist abgelaufen. Wir hoffen, Sie waren zufrieden.")]
        [DefaultValue("Sorry, the test period is over. We hope you were satisfied.")]
        public string Sorry30daysUp { get; set; }

		[DefaultValue("Generate .lang files")]
		[GermanAttribute(".lang Dateien generieren")]
		public string GenerateLanguageFiles { get; set; }

		[GermanAttribute(".lang Datei-Änderungen in Language.cs kopieren")]
		[DefaultValue("copy .lang changes to Language.cs")]
		public string LanguageToLang { get; set; }

		[GermanAttribute("Hilfe")]
		[DefaultValue("Help")]
		public string MainWindow_Manual { get; set; }

		[DefaultValue("Settings")]
		[GermanAttribute("Einstellungen")]
		public string MainWindow_Settings { get; set; }

		[DefaultValue("Close")]
		[GermanAttribute("Schließen")]
		public string MainWindow_Close { get; set; }

		[GermanAttribute("Die PDF hat das falsche Format.")]
		[DefaultValue("The PDF is in a wrong format.")]
		public string PdfWrongFormat { get; set; }

		[GermanAttribute("Ja")]
		[DefaultValue("Yes")]
		public string MsgBox_Yes { get; set; }

		[DefaultValue("No")]
		[GermanAttribute("Nein")]
		public string MsgBox_No { get; set; }

		[DefaultValue("OK")]
		[GermanAttribute("OK")]
		public string MsgBox_OK { get; set; }

		[GermanAttribute("Abbrechen")]
		[DefaultValue("Cancel")]
		public string MsgBox_Cancel { get; set; }

		#region SettingsView
		[DefaultValue("Settings")]
		[GermanAttribute("Einstellungen")]
		public string SettingsView_Title { get; set; }

		[GermanAttribute("Sprache")]
		[DefaultValue("Language")]
		public string SettingsView_Language { get; set; }

		[GermanAttribute("Jetzt nach Updates suchen")]
		[DefaultValue("Search for update")]
		public string SettingsView_CheckForUpdates { get; set; }

		[DefaultValue("Automatically find updates")]
		[GermanAttribute("Automatisch Updates suchen")]
		public string SettingsView_AutomaticallyLookForUpdates { get; set; }
		#endregion

		#region BuyInformation
		[DefaultValue("Please buy!")]
		[GermanAttribute("Jetzt bestellen!")]
		public string Buy_Title { get; set; }

		[GermanAttribute("PDFCompressor ist kostenfrei, es wird bei dauerhafter Nutzung allerdings ein kleines Trinkgeld erwartet.\n\nSie helfen uns damit die Software weiter zu entwickeln und erhalten zudem als kleines Dankeschön \"PDFCompressor Plus\" - eine Version ohne diesen Dialog und mit der Möglichkeit <Very cool Feature!>.")]
		[DefaultValue("PDFCompressor is for free, with permanent use a small tip is expected.\n\nYou will support us in further development of the software and get \"PDFCompressor Plus\" as a small honoration. This version comes without this dialog and the ability <Very cool Feature!>.")]
		public string Buy_InfoText { get; set; }

		[GermanAttribute("Ja, Vollversion kaufen")]
		[DefaultValue("Yes, buy the full version now")]
		public string Buy_YesTitle { get; set; }

		[DefaultValue("Already expired...")]
		[GermanAttribute("Leider schon vorbei...")]
		public string TrialOverTitle { get; set; }

		[DefaultValue("Your trial period for PDFCompressor has expired. If you would like to keep using the program, please click on the buy button and you only pay 19.99€. The process only takes a few seconds.")]
		[GermanAttribute("Ihre Testversion von PDFCompressor ist abgelaufen. Wenn Sie das Programm dauerhaft nutzen wollen, klicken Sie bitte auf die Kaufen-Schaltfläche und zahlen Sie nur 19,90€. Der Vorgang dauert nur wenige Augenblicke.")]
		public string TrialOver { get; set; }

		[DefaultValue("Did you know, that 71% of all users of Obrotia’s trial programs subsequently order the full version? We take pride in that, and we want to extend our heartfelt thanks to all of our customers!")]
		[GermanAttribute("Wussten Sie, dass 71% aller Nutzer einer Obrotia Testversion anschließend die Vollversion kaufen? Darauf sind wir stolz und möchten uns dafür herzlich bei allen Käufern bedanken.")]
		public string BuyScreenFunFact { get; set; }

		[DefaultValue("Our benefits for you")]
		[GermanAttribute("Unser Dankeschön für Sie")]	
		public string BuyScreenInformationTitle { get; set; }

		[DefaultValue("As a thank you, in addition to the full version, you receive access to support queries, free updates for the first 6 months, and exclusive discounts on future versions of the program. If you are not completely satisfied, tell us your honest opinion and we will find a joint solution.")]
		[GermanAttribute("Als Dankeschön erhalten Sie neben der Vollversion auch Anspruch auf Supportanfragen, kostenlose Updates innerhalb der ersten 6 Monate und exklusive Sonderrabatte auf Folgeversionen dieses Programms. Und falls Sie einmal nicht zufrieden sein sollten, sagen Sie uns Ihre ehrliche Meinung und wir finden eine gemeinsame Lösung.")]
		public string BuyScreenInformation { get; set; }

		[DefaultValue("You get \"PDFCompressor Plus\" for 19,90€ and you support the development as well")]
		[GermanAttribute("Mit 19,90€ sichern sie die Weiterentwicklung und erhalten von uns \"PDFCompressor Plus\"")]
		public string Buy_YesText { get; set; }

		[GermanAttribute("Nein, danke")]
		[DefaultValue("No Thanks")]
		public string Buy_NoTitle { get; set; }

		[GermanAttribute("Nein, nicht jetzt")]
		[DefaultValue("No, not yet")]
		public string Buy_TrialOverNoTitle { get; set; }

		[DefaultValue("No update was found.")]
		[GermanAttribute("Es wurde kein Update gefunden.")]
		public string UpdateBallon_NoUpdateFound { get; set; }
		
		[GermanAttribute("öffnen")]
		[DefaultValue("open")]
		public string Open { get; set; }

		#endregion

		/// <summary>
		/// TrialText1 ends with a space and TrialText2 starts with one, so text placed between them
		/// stays separated; translations need the same spacing.
		/// </summary>
		[GermanAttribute("Dies ist die Testversion. Es können noch ")]
		[DefaultValue("This is a trial. You can compress ")]
		public string TrialText1 { get; set; }

		[GermanAttribute(" Dokumente verkleinert werden.")]
		[DefaultValue(" more documents.")]
		public string TrialText2 { get; set; }

		[DefaultValue("or")]
		[GermanAttribute("oder")]
		public string Or { get; set; }

		[DefaultValue("COMPRESS")]
		[GermanAttribute("KOMPRIMIEREN")]
		public string COMPRESS { get; set; }

		[DefaultValue("Choose the file location of the compressed PDFs")]
		[GermanAttribute("Wählen Sie den Speicherort für die komprimierten PDFs")]
		public string FolderBrowserDescription { get; set; }

		[DefaultValue("Choose file")]
		[GermanAttribute("Datei wählen")]
		public string Location { get; set; }

		[DefaultValue("Progress")]
		[GermanAttribute("Fortschritt")]
		public string Progress { get; set; }

		[GermanAttribute("Ausgabe-Qualität")]
		[DefaultValue("Output quality")]
		public string ImageQuality { get; set; }


        /// <summary>
        /// In30DaysTrial, In30DaysTrial2 and In30DaysTrial3 are pieces of one sentence without
        /// surrounding spaces, so any values placed between them need their own spacing.
        /// </summary>
        [DefaultValue("This version of PDFCompressor is a trial. You can use it for 30 days and to a maximum of 10 documents. You have")]
		[GermanAttribute("Diese Version von PDFCompressor ist eine Testversion, die Sie 30 Tage lang nutzen können, um damit bis zu 10 Dokumente zu verkleinern. Sie haben noch")]
		public string In30DaysTrial { get; set; }

		[GermanAttribute("Tag(e) und")]
		[DefaultValue("day(s) and")]
		public string In30DaysTrial2 { get; set; }

		[DefaultValue("document(s) left.")]
		[GermanAttribute("Dokument(e) übrig.")]
		public string In30DaysTrial3 { get; set; }

        [GermanAttribute("Endlich uneingeschränkt nutzen!")]
        [DefaultValue("Finally unrestricted use!")]
        public string BuyScreenThinking { get; set; }

        [GermanAttribute("PDF Dokumente können per Drag&Drop oder „öffnen“ in den PDFCompressor eingefügt werden. Hierbei können Sie mehrere Dokumente direkt am Anfang oder auch noch im Nachhinein einfügen. Im folgenden Fenster sehen Sie eine Vorschau des PDF-Dokumentes und können über die Qualität des Dokumentes entscheiden. 100% bedeutet, dass die Qualität des Originals bestehen bleibt. Es ist teilweise möglich, dass ein Dokument sich dadurch schon verkleinern lässt. \n\rAnsonsten gilt: Je niedriger die Qualität, desto kleiner ist das fertige PDF.")]
        [DefaultValue("You can open PDF documents via drag&drop. It is possible to open the documents in the beginning and after you opened some already. In the following dialog you can see a preview of the PDF-document and you can decide about the quality of the output as well. 100% means, that the quality would be the same like in the original. But the document could be smaller after it, if it was not saved efficient. The percentage is an important parameter, if you wanna shrink the file.")]
        public string ManualText { get; set; }



        /// <summary>
        /// Builds the Settings property name from the language code, so "de" gives "BuyLink_de",
        /// and reads that property with C.S as the target object. An unknown code makes GetProperty
        /// return null and the call throw; that and any other exception give an empty string. A
        /// null code gives the name "BuyLink_".
        /// </summary>
        public string GetBuyLink()
        {
            try
            {
                string urlPropertyName = "BuyLink_" + GetLanguageShortLettersLowercase();
                string BuyLink = (string)typeof(Properties.Settings).GetProperty(urlPropertyName).GetValue(C.S, null);
                return BuyLink;
            }
            catch (Exception e)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Same reflection lookup as GetBuyLink with the prefix "WebsiteLink_"; failures give an
        /// empty string.
        /// </summary>
        public string GetProgramWebsiteLink()
        {
            try
            {
                string urlPropertyName = "WebsiteLink_" + GetLanguageShortLettersLowercase();
                string WebsiteLink = (string)typeof(Properties.Settings).GetProperty(urlPropertyName).GetValue(C.S, null);
                return WebsiteLink;
            }
            catch (Exception e)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// The prefix "WebSiteCompany_" has a capital S and must match the Settings property name
        /// exactly, since GetProperty without flags is case-sensitive.
        /// </summary>
        public string GetCompanyWebsiteLink()
        {
            try
            {
                string urlPropertyName = "WebSiteCompany_" + GetLanguageShortLettersLowercase();
                string WebsiteLink = (string)typeof(Properties.Settings).GetProperty(urlPropertyName).GetValue(C.S, null);
                return WebsiteLink;
            }
            catch (Exception e)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Uses the prefix "ManualName_"; an empty result here also makes HasManual false.
        /// </summary>
        public string GetManualName()
        {
            try
            {
                string urlPropertyName = "ManualName_" + GetLanguageShortLettersLowercase();
                string ManualName = (string)typeof(Properties.Settings).GetProperty(urlPropertyName).GetValue(C.S, null);
                return ManualName;
            }
            catch (Exception e)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// True only when a non-empty manual name exists for the current language, so a failed
        /// lookup counts as no manual.
        /// </summary>
        public bool HasManual
        {
            get
            {
                return !string.IsNullOrEmpty(GetManualName());
            }
        }
    }
}
