/*
 * Runs the compress button: Execute asks for an output folder and starts Compress on a background
 * task, or, while a run is active, asks that run to stop. Compress writes each open document into
 * the folder, asks before overwriting, records each result size and feeds a
 * PercentageProgressManager that drives CompressProgress. The static _shutdownTask holds the run
 * state, -1 idle, 0 running and 1 stop requested, and is shared by every instance. Modal prompts
 * are marshalled to the UI thread while the worker waits.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using AbSettings;
using PDFCompressor.Business.Common;
using PDFCompressor.Business.Output;
using PDFCompressor.Business.ProgressManager;
using PDFCompressor.BusinessLayer;
using PDFCompressor.Properties;
using PDFCompressor.View;
using PDFCompressor.View.UserControls;
using Application = System.Windows.Application;

namespace PDFCompressor.ViewModel.Commands
{
    public class CompressPdfCommand : ICommand
    {
        #region Fields

        private OpenDocumentsModelView _openDocumentsModelView;
        private string _folder;
        /// <summary>
        /// Only Compress moves it from -1 to 0; Execute and Compress set 1 to ask for a stop, and
        /// Compress's finally block restores -1.
        /// </summary>
        private static volatile int _shutdownTask = -1;

        private volatile float _steps = 0.15f;
        private volatile float _currentValue;
        private volatile float _nextValue;
        private volatile float _oldCurrentValue;

        #endregion Fields

        #region Constructors

        public CompressPdfCommand(OpenDocumentsModelView openDocumentsModelView)
        {
            _openDocumentsModelView = openDocumentsModelView;
        }

        #endregion Constructors

        #region ICommand Events

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;

        #endregion ICommand Events

        #region Methods

        public void Execute(object parameter)
        {
            // Any other state means a run is under way, so the same command turns into a stop
            // request, checked after each document.
            if (_shutdownTask == -1)
            {
                // Compress sets this back to true when it finishes, and a cancelled dialog at once.
                FlatNotScrollableHorizontalTabControl.DropEnabled = false;
                _openDocumentsModelView.CompressProgress = 0;

                var dialog = new FolderBrowserDialog();
                dialog.ShowNewFolderButton = true;
                dialog.Description = C.L.FolderBrowserDescription;
                // Falls back to an empty path when no LastOutputFolder entry has been saved yet.
                dialog.SelectedPath = G.Sk.GetEntry("LastOutputFolder") == null ? string.Empty : G.Sk.GetEntry("LastOutputFolder").Value;
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    _folder = dialog.SelectedPath;
                    G.Sk.SetEntry("LastOutputFolder", _folder);
                    // Compress runs on a Task, so Execute returns to the UI at once.
                    var task = new Task(Compress);
                    task.Start();

                }
                else
                {
                    // A cancelled dialog leaves the bar full rather than at the 0 set above.
                    _openDocumentsModelView.CompressProgress = 100;
                    FlatNotScrollableHorizontalTabControl.DropEnabled = true;
                }
            }
            else
            {
                _shutdownTask = 1;
            }
        }

        private bool CallOverwriteWindow(string fileName)
        {
            bool result = false;
            // Dispatcher.Invoke blocks the worker until the dialog closes, so result is set before
            // it is returned; only an explicit Yes yields true.
            Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    Window window = Application.Current.MainWindow;
                    window.Dispatcher.Invoke(new Action(() =>
                        {
                            var win = new StyledYesNoMessageBox(string.Format(C.L.ShouldOverwrite, fileName));
                            win.ShowDialog();
                            result = win.Result == System.Windows.Forms.DialogResult.Yes;
                        }));
                }));
            return result;
        }



        private void CallTrialLimitDialog()
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    Window window = Application.Current.MainWindow;
                    window.Dispatcher.Invoke(new Action(() =>
                        {

                            var win = new BuyFormViewer();
                       
                            win.ShowDialog();
                            // The whole application shuts down once the purchase dialog closes,
                            // whatever the user chose there.
                            Application.Current.Shutdown(); 
                            

                        }));
                }));
        }

        private void Compress()
        {
            if (_shutdownTask == -1)
            {
                // Marks the run active before anything else, so a further Execute becomes a stop
                // request.
                _shutdownTask = 0;

                var progressManager = new PercentageProgressManager();
                // 500 animation steps over one count per document; the callback writes
                // CompressProgress from the progress task's thread.
                progressManager.Start(500, _openDocumentsModelView.OpenDocuments.Count(), i => { _openDocumentsModelView.CompressProgress = i; });

                IPdfCompressor compressor = new ItextSharpStreamCompressor(_openDocumentsModelView.Quality, false);

                try
                {
                    if (_openDocumentsModelView != null && _openDocumentsModelView.OpenDocuments != null)
                        foreach (var document in _openDocumentsModelView.OpenDocuments)
                        {
                            // When AddUse(10) returns true the trial dialog is shown and the loop
                            // stops before this document is touched.
                            if (ReducedVersionLogic.AddUse(10))
                            {
                                CallTrialLimitDialog();
                                break;
                            }
                       
                        
                            var fileToCompress = new FileInfo(document.FilePath);
                            var output = new DifferentFolderOutput(_folder).GenerateNewFilename(fileToCompress);

                            // An existing output is only overwritten after a Yes; on No the
                            // document is skipped but still counted, and the old file's size is
                            // reported.
                            if ((output.Exists == false) || CallOverwriteWindow(output.Name))
                            {
                                compressor.Compress(fileToCompress, output);
                            }

                            progressManager.AddToCurrentValue();

                            // FileInfo caches Exists and Length, so Refresh is needed to read the
                            // new file's size; Length throws when the file is absent.
                            output.Refresh();
                            // Size in megabytes, for example 3,145,728 bytes gives 3.00 under a
                            // culture with two default decimals.
                            document.CompressedFileSize = (output.Length / 1024d / 1024d).ToString("F");

                            // A stop request ends the animation and leaves the loop once the
                            // current document is finished.
                            if (_shutdownTask != 0)
                            {
                                progressManager.End();
                                break;

                            }
                        }
                }
                catch (Exception e)
                {
                    // A failure, such as the missing output of a damaged file, ends the run like a
                    // stop.
                    G.log(e);
                    progressManager.End();
                }
                finally
                {
                    // Runs on every exit, including the trial-limit break and failures, so the
                    // next Execute starts a fresh run.
                    _shutdownTask = -1;
                    FlatNotScrollableHorizontalTabControl.DropEnabled = true;
                }

                
            }
            else
            {
                // Reached only if another run already holds the state, which is then asked to
                // stop.
                _shutdownTask = 1;
            }
        }

        private void FlowSet()
        {
            var stopWatch = new Stopwatch();
            stopWatch.Start();

            _openDocumentsModelView.CompressProgress = 0;

            _currentValue = 0;
            _oldCurrentValue = 0;

            double step = 30;

            double wert = 0;


            while (_currentValue <= 100 && _shutdownTask == 0)
            {
                Thread.Sleep(Convert.ToInt32(step));
                if (_nextValue > _currentValue)
                {
                    float currentValueToUse;
                    if (_currentValue != _oldCurrentValue)
                    {
                        currentValueToUse = _currentValue;
                        if (currentValueToUse == 0)
                        {
                            currentValueToUse = 0.1f;
                        }

                        step = Convert.ToDouble(stopWatch.ElapsedMilliseconds) / (currentValueToUse / _steps);
                        _oldCurrentValue = currentValueToUse;
                    }

                    wert = Convert.ToDouble(stopWatch.ElapsedMilliseconds) / step;
                    double gotValue = wert * Convert.ToDouble(_steps);

                    if (gotValue > 100)
                    {
                        _openDocumentsModelView.CompressProgress = 100;
                        break;
                    }

                    _openDocumentsModelView.CompressProgress = Math.Max(gotValue, _openDocumentsModelView.CompressProgress);
                }
            }

            _openDocumentsModelView.CompressProgress = 100;
        }

        #endregion Methods
    }
}
