/*
 * Shows a preview image of one page of a PDF, with commands to step through its pages. Setting
 * Path moves to page 1, or renders directly if already there, and reads the page count. Changing
 * Page records the request, sizes the preview box and starts a background render. That render
 * reads Path and Page on the UI thread and draws the page off it. It publishes the result through
 * the Dispatcher only if _activePreview still equals the page it drew, so a late render cannot
 * replace a newer page.
 */
namespace PDFCompressor.View.UserControls
{
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.IO;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Imaging;
    using System.Windows.Media;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using PDFCompressor.BusinessLayer;
    using PDFCompressor.Utils;
    using PDFCompressor.ViewModel.Commands;
    using Image = System.Windows.Controls.Image;

    /// <summary>
    /// Interaction logic for PdfViewer.xaml
    /// </summary>
    public partial class PdfViewer : UserControl, INotifyPropertyChanged
    {
        // Url to indicate what to compress

        public static readonly DependencyProperty PathProperty =
            DependencyProperty.Register(
                "Path",
                typeof(string),
                typeof(PdfViewer),
                new PropertyMetadata("bla", OnPathChanged));

        /// <summary>
        /// The default is 3, and the change callback does not fire for a default value. So the
        /// first Path set finds Page unequal to 1, sets Page to 1, and that change starts the first
        /// render.
        /// </summary>
        public static readonly DependencyProperty PageProperty =
            DependencyProperty.Register(
                "Page",
                typeof(int),
                typeof(PdfViewer),
                new PropertyMetadata(3, OnPageChanged));

        /// <summary>
        /// The image the view displays. It is written only on the UI thread: directly in
        /// OnPageChanged's render setup and through the Dispatcher from the background render.
        /// </summary>
        public static readonly DependencyProperty PreviewProperty =
            DependencyProperty.Register(
                "Preview",
                typeof(ImageSource),
                typeof(PdfViewer), new PropertyMetadata(null, OnPreviewChanged));

        // Output: the total number of pages this pdf. Needed for the Next Page command
        public static readonly DependencyProperty PageCountProperty =
            DependencyProperty.Register(
                "PageCount",
                typeof(int),
                typeof(PdfViewer), new PropertyMetadata(0, OnPageCountChanged));

        // Width of the preview
        public static readonly DependencyProperty PreviewWidthProperty =
            DependencyProperty.Register(
                "PreviewWidth",
                typeof(int),
                typeof(PdfViewer),
                new PropertyMetadata(0, OnPreviewChanged));

        // Height of the preview
        public static readonly DependencyProperty PreviewHeightProperty =
            DependencyProperty.Register(
                "PreviewHeight",
                typeof(int),
                typeof(PdfViewer),
                new PropertyMetadata(0, OnPreviewChanged));

        public PdfViewer()
        {
            this.InitializeComponent();
        }

        public string Path
        {
            get { return (string)GetValue(PathProperty); }
            set { SetValue(PathProperty, value); }
        }

        private static void OnPageCountChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        private static void OnPreviewChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// One value per PdfViewer. It is volatile because background renders read it off the UI
        /// thread.
        /// </summary>
        private volatile int _activePreview = 0;

        /// <summary>
        /// Runs on the UI thread because SetValue does, so reading Preview and writing the size
        /// properties here needs no Dispatcher.
        /// </summary>
        private static void OnPageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PdfViewer thisUserControl = (PdfViewer)d;
            // Recording the requested page before starting the render lets GeneratePreview tell
            // whether its result is still the newest request.
            thisUserControl._activePreview = thisUserControl.Page;

            if (thisUserControl.Page != 1)
            {
                if (thisUserControl.Preview != null)
                {
                    // Preview still holds the previous page's image here, so the box is sized from
                    // that image. For example, a 600 by 850 image gives width 300 and height 300 *
                    // 850 / 600 = 425.
                    if (thisUserControl.Preview.Width > 300)
                    {
                        thisUserControl.PreviewWidth = 300;
                        // Convert.ToInt32 rounds the width to a whole number before the division.
                        double oldImageWidth = Convert.ToInt32(thisUserControl.Preview.Width);
                        double newPreviewWidth = 300;
                        double newPreviewHeight = newPreviewWidth*thisUserControl.Preview.Height/oldImageWidth;
                        thisUserControl.PreviewHeight = Convert.ToInt32(newPreviewHeight);
                    }
                    else
                    {
                        // An image at most 300 wide keeps its own size, rounded to whole units.
                        thisUserControl.PreviewHeight = Convert.ToInt32(thisUserControl.Preview.Height);
                        thisUserControl.PreviewWidth = Convert.ToInt32(thisUserControl.Preview.Width);
                    }
                }
            }
            else // page == 1, the first page is being shown
            {
                // The first page always gets a fixed 250 by 400 box, whatever its image size.
                thisUserControl.PreviewHeight = 400;
                thisUserControl.PreviewWidth = 250;
            }

            // The task runs on the thread pool; its returned image is discarded because
            // GeneratePreview publishes the result itself.
            System.Threading.Tasks.Task preview = new System.Threading.Tasks.Task(() => GeneratePreview(thisUserControl));
            preview.Start();
        }

        private static void GeneratePreview(object sender, DoWorkEventArgs e)
        {
            GeneratePreview((PdfViewer)sender);
        }

        /// <summary>
        /// Builds a BitmapImage from a relative resource path and shows it. The render's no-image
        /// branch calls it on the UI thread.
        /// </summary>
        private void ChangePreviewImage(string picUri)
        {
            BitmapImage bmp = new BitmapImage();
            bmp.BeginInit();
            bmp.UriSource = new Uri(picUri, UriKind.Relative);
            bmp.EndInit();
            Preview = bmp;
        }

        private void ChangePreviewImage(ImageSource img)
        {
            Preview = null;
            Preview = img;
        }

        /// <summary>
        /// Called on a background thread; it returns the rendered image as well, but the callers
        /// here ignore it.
        /// </summary>
        private static ImageSource GeneratePreview(PdfViewer thisUserControl)
        {
            string path = string.Empty;
            int page = 0;

            // Invoke blocks until the UI thread has cleared the old image and copied Path and
            // Page, since dependency properties can only be read on their owning thread.
            thisUserControl.Dispatcher.Invoke(
                new Action(() =>
                    {
                        thisUserControl.Preview = null;
                        path = thisUserControl.Path;
                        page = thisUserControl.Page;
                    }));

            // The slow rendering happens here, off the UI thread; null means no image was produced
            // and is handled below.
            ImageSource img = PdfUtilities.GenerateImages(path, "BLA", 300, 425, page);

            // If Page changed meanwhile the result is dropped. For example, a page 2 render that
            // finishes after Page became 3 is discarded, and the page 3 task publishes its own
            // image.
            if (thisUserControl._activePreview == page)
            {
                if (img == null)
                {
                    // BeginInvoke queues the fallback image without waiting, because nothing after
                    // it depends on the image being shown.
                    thisUserControl.Dispatcher.BeginInvoke(new Action(() => thisUserControl.ChangePreviewImage("/PDFCompressor;component/Resources/Images/NoPreview.png")));
                   
                }
                else
                {
                    img.Freeze(); // to allow cross thread access
                    // The frozen image is assigned on the UI thread, and Invoke waits until that
                    // is done before returning.
                    thisUserControl.Dispatcher.Invoke(new Action(() => thisUserControl.Preview = img));
                }
            }

            return img;
        }

        private static void OnPathChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PdfViewer thisUserControl = (PdfViewer)d;

            // Setting Page to 1 when it already is 1 would not raise OnPageChanged, because the
            // value is unchanged, so the render is started directly.
            if(thisUserControl.Page == 1)
            {
                System.Threading.Tasks.Task preview = new System.Threading.Tasks.Task(() => GeneratePreview(thisUserControl));
                preview.Start();
                // The page count is read synchronously on the UI thread while the render task
                // runs; NextPdfPage is bounded by it.
                thisUserControl.PageCount = PdfReaderImpl.GetPageCount(thisUserControl.Path);
            }
            else
            {
                // Setting Page to 1 triggers OnPageChanged, which sizes the box and starts the
                // render. Because Page defaults to 3, the first Path set always takes this route.
                thisUserControl.Page = 1;
                thisUserControl.PageCount = PdfReaderImpl.GetPageCount(thisUserControl.Path);
            }
        }

        public ImageSource Preview
        {
            get { return (ImageSource)GetValue(PreviewProperty); }
            set { SetValue(PreviewProperty, value); }
        }

        /// <summary>
        /// Each read returns a new command instance, so bindings hold their own copy; nothing is
        /// cached.
        /// </summary>
        public ICommand PreviousPdfPage
        {
            get
            {
                return new ExecuteDelegateCommand(() =>
                                                            {
                                                                // This keeps the command from moving Page below 1.
                                                                if (Page > 1)
                                                                {
                                                                    --Page;
                                                                }
                                                            });
            }
        }

        public ICommand NextPdfPage
        {
            get
            {
                return new ExecuteDelegateCommand(() =>
                                                            {
                                                                // PageCount is 0 until a Path has been set, so
                                                                // before then this command never advances.
                                                                if (Page < PageCount)
                                                                {
                                                                    ++Page;
                                                                }
                                                            });
            }
        }

        public int Page
        {
            get { return (int)GetValue(PageProperty); }
            set { SetValue(PageProperty, value); }
        }

        public int PageCount
        {
            get { return (int)GetValue(PageCountProperty); }
            set { SetValue(PageCountProperty, value); }
        }

        /// <summary>
        /// OnPageChanged writes this, together with PreviewHeight, whenever Page changes, for the
        /// view to size the image.
        /// </summary>
        public int PreviewWidth
        {
            get { return (int)GetValue(PreviewWidthProperty); }
            set { SetValue(PreviewWidthProperty, value); }
        }

        public int PreviewHeight
        {
            get { return (int)GetValue(PreviewHeightProperty); }
            set { SetValue(PreviewHeightProperty, value); }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void RaisePropertyChanged(string propertyName)
        {
            if(this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
