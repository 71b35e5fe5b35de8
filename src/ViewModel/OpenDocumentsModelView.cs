/*
 * View model for the set of open PDF tabs, tracking the selected tab index, compression progress
 * and a quality value. AddDocuments checks each path by page count, skips paths that are already
 * open, gives each new document an increasing Id and selects the first added tab. CloseTabDocument
 * removes a tab by that Id and picks the new selection. Both methods call NotifyOnAllElements,
 * which removes and re-adds every item so the collection raises events for each one, saving and
 * restoring the selected index around that churn.
 */
using System.Linq;
using System.Windows.Input;

namespace PDFCompressor.ViewModel
{
    public class OpenDocumentsModelView : System.ComponentModel.INotifyPropertyChanged
    {


        /// <summary>
        /// Created lazily in the OpenDocuments getter, so code should go through that property
        /// rather than this field.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<OpenDocumentModelView> _openDocuments;
        private int _selectedDocument;
        private double _compressProgress;
        private int _openDocumentsId;

        public int Quality { get { return _quality; } set { _quality = value; RaisePropertyChanged("Quality"); } }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Starts at 66, and AddDocuments also gives every new document its own Quality of 66,
        /// independent of this value.
        /// </summary>
        private int _quality = 66;

        public System.Collections.ObjectModel.ObservableCollection<OpenDocumentModelView> OpenDocuments
        {
            get
            {
                if (_openDocuments == null)
                {
                    _openDocuments = new System.Collections.ObjectModel.ObservableCollection<OpenDocumentModelView>();
                }
                return _openDocuments;
            }
        }
        public int SelectedDocument
        {
            get { return _selectedDocument; }
            set
            {
                _selectedDocument = value;
                RaisePropertyChanged("SelectedDocument");
                // TrialUses is re-raised on every tab switch so the uses-left text is read again.
                RaisePropertyChanged("TrialUses");
                
            }
        }
        public double CompressProgress
        {
            get { return _compressProgress; }
            set
            {
                _compressProgress = value;
                RaisePropertyChanged("CompressProgress");
            }
        }
        public string TrialUses
        {
            get { return Business.Common.ReducedVersionLogic.UsesLeft(10).ToString(); }
        }
        
        public ICommand OpenFileDialog
        {
            get { return new WindowCommands.GeneralCommands.OpenFileDialogCmd(this); }
        }

        public ICommand Compress
        {
            get { return new Commands.CompressPdfCommand(this); }
        }

        /// <summary>
        /// Removing and re-appending each item keeps the order, e.g. [a,b,c] becomes [b,c,a], then
        /// [c,a,b], then [a,b,c]. Each step still fires Remove and Add events.
        /// </summary>
        private void NotifyOnAllElements<T>(System.Collections.ObjectModel.ObservableCollection<T> list)
        {
            var before = list.ToList();
            int selected = SelectedDocument;
            
            foreach (T o in before)
            {
                list.Remove(o);
                list.Add(o);
            }

            SelectedDocument = selected;
        }


        public void AddDocuments(string[] filePath)
        {
            if (filePath != null)
            {
                // Notify about change
                NotifyOnAllElements(OpenDocuments);
                // The count before adding is the index of the first document that will be added.
                int firstAdded = OpenDocuments.Count;

                foreach (var file in filePath)
                {
                    // A page count of 0 marks the file as unusable: a modal message is shown for
                    // that file and the loop goes on with the rest.
                    if (BusinessLayer.PdfReaderImpl.GetPageCount(file) == 0)
                    {
                        new View.UserControls.StyledMessageBox(C.L.PdfWrongFormat).ShowDialog();
                    }
                    else
                    {
                        // Duplicate detection is exact string equality on FilePath, and a path
                        // that is already open is skipped without a message.
                        if (!OpenDocuments.Any(p => p.FilePath == file))
                        {
                            // The counter hands out 0, 1, 2, … and is never decremented here, so
                            // Ids stay distinct after tabs close.
                            OpenDocuments.Add(new OpenDocumentModelView { FilePath = file, Quality = 66, Id = _openDocumentsId++ });
                            
                        }
                    }
                    

                }

                RaisePropertyChanged("OpenDocuments");

                // Selects the first new tab. Example: 2 open plus 3 added gives index 2. When
                // every file was skipped the selection stays.
                if (OpenDocuments.Count > firstAdded)
                {
                    SelectedDocument = firstAdded;
                }
            }
        }

        /// <summary>
        /// Example: with three tabs and index 2 selected, closing that tab selects index 1. Closing
        /// any tab that is not selected, closing index 0, or passing an unknown Id sets the
        /// selection to 0.
        /// </summary>
        public void CloseTabDocument(int id)
        {
            int selected = 0;

            for (int i = 0; i < OpenDocuments.Count; i++)
            {
                if (OpenDocuments[i].Id == id)
                {
                    if (SelectedDocument == i && SelectedDocument > 0)
                        selected = SelectedDocument - 1;

                    OpenDocuments.RemoveAt(i);
                    break;
                }
            }
            
            SelectedDocument = selected;

            // Notify markers
            NotifyOnAllElements(OpenDocuments);

            RaisePropertyChanged("OpenDocuments");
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
