/*
 * View model for a single-page PDF preview that renders the page at Page from the file at Path.
 * Setting Page raises Preview, so the image is rendered again. Setting Path goes through the Page
 * setter to return to page 1. The navigation commands keep Page between 1 and the file's page
 * count.
 */
using System.Windows.Input;
using System.Windows.Media;
using PDFCompressor.BusinessLayer;
using PDFCompressor.Utils;
using PDFCompressor.ViewModel.Commands;

namespace PDFCompressor.ViewModel
{
    public class PdfViewerModelView : System.ComponentModel.INotifyPropertyChanged
    {

        public ImageSource Preview
        {
            get
            {
                // The image is rendered anew on each read for the current page, with size
                // arguments 300 and 425, and nothing is cached.
                return PdfUtilities.GenerateImages(_path, "BLA", 300, 425, Page);
            }
        }

        public ICommand PreviousPdfPage
        {
            get { return new ExecuteDelegateCommand(() => { if (Page > 1) Page--; }); }
        }

        public ICommand NextPdfPage
        {
            // The upper bound comes from reading the file's page count each time the command runs.
            get { return new ExecuteDelegateCommand(() => { if (Page < PdfReaderImpl.GetPageCount(_path)) Page++; }); }
        }

        private int _page = 1;

        public int Page
        {
            get { return _page; }
            set
            {
                _page = value;
                RaisePropertyChanged("Page");
                RaisePropertyChanged("Preview");
            }
        }

        private string _path;

        public string Path
        {
            get { return _path; }
            set
            {
                _path = value;
                // Because this goes through the Page setter, it also raises Preview, so a new file
                // is shown from its first page.
                Page = 1;
                RaisePropertyChanged("Path");
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChanged(string propertyName)
        {
            System.ComponentModel.PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
