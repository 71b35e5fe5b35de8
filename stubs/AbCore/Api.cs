// Stand-in for the framework assembly AbApi: the maker's API server can't be had, so a call goes
// to the address in the ApiUrl setting, and to none when it is empty (the default).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;
using AbSettings;

namespace AbApi
{
    public class AbApiCall
    {
        protected Dictionary<string, string> data;

        protected List<XElement> Commands = new List<XElement>();

        /// <summary>Sends the call parameters, then handles the commands the answer holds; a failed call is logged.</summary>
        public void Call(bool silent)
        {
            data = new Dictionary<string, string>();
            AddDefaultCallParameters();
            if (string.IsNullOrEmpty(G.S.ApiUrl))
                return;
            var form = new NameValueCollection();
            foreach (var pair in data)
                form.Add(pair.Key, pair.Value);
            try
            {
                using (var client = new WebClient())
                {
                    string answer = Encoding.UTF8.GetString(client.UploadValues(G.S.ApiUrl, form));
                    Commands = XDocument.Parse(answer).Root.Elements().ToList();
                }
            }
            catch (Exception e) when (e is WebException || e is System.Xml.XmlException)
            {
                // No server or no answer it understands: the call is given up and logged.
                G.log(e);
                return;
            }
            HandleCommands();
        }

        public virtual void AddDefaultCallParameters()
        {
            data.Add("appName", G.S.AppName);
            data.Add("appVersion", G.S.AppVersion);
        }

        protected virtual void HandleCommands()
        {
            foreach (XElement node in Commands)
            {
                if (node.Name == "UpdateAvailableAt") HandleElementUpdateAvailableAt(node);
            }
        }

        protected virtual void HandleElementUpdateAvailableAt(XElement xml)
        {
            G.log("Update available at " + xml.Value);
        }
    }

    public static class CommandLineApi
    {
        /// <summary>The app defines no command-line commands, so there is nothing to run and no reason to shut down.</summary>
        public static void ExecuteCommandLineCommandsAndShutdownIfNecessary(string[] args)
        {
        }
    }

    public class LanguageStrings
    {
        private static LanguageStrings _instance;

        public static LanguageStrings Instance
        {
            get { return _instance ?? (_instance = LanguageFactory.Filled(new LanguageStrings(), "AbCore.AbApi.")); }
        }

        [System.ComponentModel.DefaultValue("The language file was updated.")]
        public string LanguageFileUpdated { get; set; }
    }
}
