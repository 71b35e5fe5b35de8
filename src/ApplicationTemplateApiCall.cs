/*
 * Extends the base API call for this app: before the base command handling runs, it scans Commands
 * for ChangeApiKeyTo elements, and each outgoing call also carries the ApplicationTitle value
 * under strangeKey.
 */
using System.Windows;
using System.Xml.Linq;
using System.Xml.XPath;
using AbSettings;

namespace PDFCompressor
{
    class ApplicationTemplateApiCall : AbApi.AbApiCall
    {
        override protected void HandleCommands()
        {
            foreach (XElement node in Commands)
            {
                // Only ChangeApiKeyTo is handled here, and every command still reaches the base
                // handling afterwards.
                if (node.Name == "ChangeApiKeyTo") HandleElementChangeApiKeyTo(node);
            }

            base.HandleCommands();
        }

        protected virtual void HandleElementChangeApiKeyTo(XElement xml)
        {
            if (xml != null)
            {
                string val = xml.Value;

                // Empty or whitespace values are ignored.
                if (!string.IsNullOrWhiteSpace(val))
                {
                    G.log("Replacing key ");

                    G.log("Key replaced with ");
                }
            }
        }

        public override void AddDefaultCallParameters()
        {
            base.AddDefaultCallParameters();

            data.Add("strangeKey", G.S.ApplicationTitle);
        }

        override protected void HandleElementUpdateAvailableAt(XElement xml)
        {
            // Not used in the app
        }
    }
}
