/*
 * Wraps one LanguageInfo for display in a language list, exposing its name and a translator credit
 * line. The credit is built from localized entries of G.Language. To keep that text current, the
 * constructor subscribes to G.CurrentLanguageChanged and re-raises PropertyChanged for Translator,
 * so bound views read it again in the new language.
 */
using System;
using AbFlexTrans;
using AbSettings;

namespace PDFCompressor.ViewModel
{
    public class LanguageViewModel : System.ComponentModel.INotifyPropertyChanged
    {
        public LanguageViewModel(AbFlexTrans.LanguageInfo lang)
        {
            _lang = lang;
            // Translator has no backing field and is rebuilt on each read, so a change
            // notification is enough to refresh its localized wording.
            G.CurrentLanguageChanged += G_CurrentLanguageChanged;
        }

        void G_CurrentLanguageChanged(object sender, EventArgs e)
        {
            OnPropertyChanged("Translator");
        }

        private LanguageInfo _lang;

        public LanguageInfo LanguageInfo
        {
            get { return _lang; }
        }

        public string LanguageName
        {
            get
            {
                return _lang.LanguageName; 
            }
        }

        public string Translator
        {
            get
            {
                // The exact marker "OBROTIA" gets the "By" wording. Any other name gets "Thanks"
                // plus the name, and a null translator gets "Thanks" plus the Anonymous entry, all
                // in parentheses.
                if (_lang.Translator != null && _lang.Translator.Equals("OBROTIA"))
                {
                    // The name shown here is a fixed literal, not the stored Translator value.
                    return "(" + G.Language.GetEntry("AbCore.AbFlexTrans.By") + " Obrotia)";
                } 
                else if (_lang.Translator != null)
                {
                    return "(" + G.Language.GetEntry("AbCore.AbFlexTrans.Thanks") + " " + _lang.Translator + ")";
                }
                else
                {
                    // Example: with a null translator the result is "(" + Thanks entry + " " +
                    // Anonymous entry + ")".
                    return "(" + G.Language.GetEntry("AbCore.AbFlexTrans.Thanks") + " " + G.Language.GetEntry("AbCore.AbFlexTrans.Anonymous") + ")";
                }
            }
        }

        // INPC
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        [Annotations.NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // The handler is copied to a local before the null check, so an unsubscribe between
            // the check and the call cannot leave a null delegate to invoke.
            System.ComponentModel.PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
