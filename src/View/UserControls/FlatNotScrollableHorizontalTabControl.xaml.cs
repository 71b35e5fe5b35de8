using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using PDFCompressor.ViewModel;

namespace PDFCompressor.View.UserControls
{
    /// <summary>
    /// Interaction logic for FlatNotScrollableHorizontalTabControl.xaml
    /// </summary>
    public partial class FlatNotScrollableHorizontalTabControl : System.Windows.Controls.UserControl
    {
        public FlatNotScrollableHorizontalTabControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Static, so one switch governs every tab strip. Volatile, so a write from another thread
        /// is seen by the drag handlers.
        /// </summary>
        public static volatile bool DropEnabled = true;

        private void Pdf_Drop(object sender, DragEventArgs e)
        {
            // Neither DropEnabled nor the extensions are checked again here. This relies on
            // Pdf_DragOver setting the effect to None for invalid drags, which stops the drop.
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                String[] files = (String[])e.Data.GetData(DataFormats.FileDrop);
                ((OpenDocumentsModelView)this.DataContext).AddDocuments(files);
            }
        }

        private void Pdf_DragOver(object sender, DragEventArgs e)
        {
            bool isValidDrag = true;
            if (e.Data.GetDataPresent(DataFormats.FileDrop, true) == false || !DropEnabled)
            {
                isValidDrag = false;
            }
            else
            {
                string[] filepaths = (string[])e.Data.GetData(DataFormats.FileDrop, true);
                // Look for file extensions.
                foreach (string filepath in filepaths)
                {
                    // A single non-PDF file rejects the whole drop. The comparison ignores case,
                    // and a path without an extension fails too.
                    if (System.IO.Path.GetExtension(filepath).ToUpperInvariant() != ".PDF")
                    {
                        // Stop checking extensions when we find one that is invalid
                        isValidDrag = false;
                        break;
                    }
                }
            }

            // If this drag should not be accepted...
            if (isValidDrag == false)
            {
                // Set the effect to None, which is an indication that the drop
                // will not be allowed.
                e.Effects = DragDropEffects.None;
                // handled means to stop the eventing and the default actions from
                //  happening, so when this item returns, it won't change the effect
                //  to something that does allow dropping.
                e.Handled = true;
            }
        }

        private void btnCloseTab_Click(object sender, RoutedEventArgs e)
        {
            // CommandParameter is the tab's item, which must be an OpenDocumentModelView.
            int idDoc = ((OpenDocumentModelView)((Button)sender).CommandParameter).Id;
            ((OpenDocumentsModelView)this.DataContext).CloseTabDocument(idDoc);
        }
 
    }
}
