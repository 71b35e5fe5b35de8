/*
 * View model for one open PDF tab, wrapping an OpenDocument that holds the file path. Setting
 * FilePath clears the compressed size and announces FileName and FileSize, which are derived from
 * that path. The file size is read from disk on every get. The commands are rebuilt on each read,
 * and Compress writes its output to a filename generated from the input path.
 */
using System.Windows.Input;
using PDFCompressor.BusinessLayer;
using PDFCompressor.Model;
using PDFCompressor.ViewModel.Commands;
using PDFCompressor.WindowCommands.GeneralCommands;

namespace PDFCompressor.ViewModel
{
    public class OpenDocumentModelView : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// This is the only store for the path, and FilePath, FileName and FileSize all read
        /// through it.
        /// </summary>
        private readonly OpenDocument _openDocument = new OpenDocument();
        private int _page = 1;
        private string _compressedFileSize = string.Empty;
        private string _htmlString;
        private int _quality;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// OpenDocumentsModelView.AddDocuments assigns Id from a running counter, and
        /// CloseTabDocument uses it to find the tab. It and the other public fields below are plain
        /// fields that raise no change notification.
        /// </summary>
        public int Id;
        public string Size;
        public string CompressedSize;
        public int Pages;
        public int ActualPage;


        public int Page
        {
            get { return _page; }
            set
            {
                _page = value;
                RaisePropertyChanged("Page");
            }
        }

        public string FilePath
        {
            get { return _openDocument.FilePath; }
            set
            {
                _openDocument.FilePath = value;
                // Going through the CompressedFileSize setter rather than the field also raises
                // TrialUses, so a new path resets the shown result and refreshes the uses-left
                // text.
                CompressedFileSize = string.Empty;
                RaisePropertyChanged("FilePath");
                RaisePropertyChanged("FileName");
                RaisePropertyChanged("FileSize");
            }
        }

        public string HtmlString
        {
            get
            {
                return "<HTML>TEST</HTML>";
            }
            set
            {
                _htmlString = value;
                RaisePropertyChanged("HtmlString");
            }
        }

        public string FileName
        {
            get
            {
                return System.IO.Path.GetFileName(_openDocument.FilePath);
            }
        }

        public string TrialUses
        {
            // UsesLeft(10) is recomputed on every read, and notification for it is raised from the
            // CompressedFileSize setter.
            get { return Business.Common.ReducedVersionLogic.UsesLeft(10).ToString(); }
        }

        public int Quality
        {
            get { return _quality; }
            set
            {
                _quality = value;
                RaisePropertyChanged("Quality");
            }
        }

        public string FileSize
        {
            get
            {
                // Each read hits the file system, and FileInfo.Length throws FileNotFoundException
                // when the file does not exist.
                long s = new System.IO.FileInfo(FilePath).Length;
                // Example: 1,572,864 bytes / 1024 / 1024 = 1.5, which the "F" format turns into
                // "1.50" under a culture with two default decimals.
                double size = s/1024d/1024d;
                return size.ToString("F");
            }
        }
        
        public string CompressedFileSize
        {
            get
            {
                return _compressedFileSize;
            }
            set 
            {
                _compressedFileSize = value;
                RaisePropertyChanged("CompressedFileSize");
                RaisePropertyChanged("TrialUses");
            }
        }

        public ICommand OpenFileDialog
        {
            // A new command object is built on every read and is bound to this view model.
            get { return new OpenFileDialogCmd(this); }
        }

        public ICommand Compress
        {
            get
            {
                // Each read builds a new compressor and command. FilePath is read when the command
                // runs, and the output lies beside the input, e.g. doc.pdf becomes
                // doc-compressed.pdf.
                var compressor = new ItextSharpCompressor();

                return new ExecuteDelegateCommand(() => compressor.Compress(new System.IO.FileInfo(FilePath), new Business.Output.OutputFilename().GenerateNewFilename(new System.IO.FileInfo(FilePath))));
            }
        }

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
