/*
 * Command that opens a file dialog and sends the choice to one of two view models, chosen by which
 * constructor built it. Built with an OpenDocumentsModelView, it allows several files and adds
 * them all. Built with an OpenDocumentModelView, it allows one file and sets FilePath only when
 * PdfReaderImpl reports a non-zero page count, showing a wrong-format message otherwise.
 */
using Microsoft.Win32;
using PDFCompressor.BusinessLayer;
using PDFCompressor.View.UserControls;
using PDFCompressor.ViewModel;
using System;
using System.Windows.Input;

namespace PDFCompressor.WindowCommands.GeneralCommands
{
    public class OpenFileDialogCmd : ICommand
    {
        /// <summary>
        /// Only one of these two fields is set, by whichever constructor ran, and Execute branches
        /// on whether openDocumentsModelView is null.
        /// </summary>
        private OpenDocumentsModelView openDocumentsModelView;
        private OpenDocumentModelView openDocumentModelView;
        #region ICommand Members

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;

        public OpenFileDialogCmd(OpenDocumentsModelView openDocumentsModelView)
        {
            this.openDocumentsModelView = openDocumentsModelView;
        }

        public OpenFileDialogCmd(OpenDocumentModelView openDocumentModelView)
        {
            this.openDocumentModelView = openDocumentModelView;
        }

        public void Execute(object parameter)
        {
            var openDialog = new OpenFileDialog();
            // DefaultExt only appends pdf to a name typed without an extension; it does not filter
            // which files are listed.
            openDialog.DefaultExt = "pdf";
            openDialog.Multiselect = openDocumentsModelView != null;
            var result = openDialog.ShowDialog();
            // ShowDialog returns a nullable bool, and only true means a file was chosen, so Cancel
            // or closing the dialog does nothing.
            if (result == true)
            {
                if (openDocumentsModelView != null)
                {
                    openDocumentsModelView.AddDocuments(openDialog.FileNames);
                }
                else
                {
                    if (PdfReaderImpl.GetPageCount(openDialog.FileName) != 0)
                    {
                        openDocumentModelView.FilePath = openDialog.FileName;
                    }
                    else
                    {
                        new StyledMessageBox(C.L.PdfWrongFormat).ShowDialog();
                    }
                }
            }
        }
        #endregion
    }
}
