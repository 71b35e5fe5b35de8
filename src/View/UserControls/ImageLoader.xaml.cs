/*
 * Holds the loader that UriType exposes. The constructor builds it through ImageLoaderTypeFactory,
 * and every set of UriType replaces it. Uri, ErrorImage and EmptyImage are plain properties with
 * no change notification.
 */
namespace PDFCompressor.View.UserControls
{
    using System;
    using System.CodeDom.Compiler;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using PDFCompressor.Utils;

    /// <summary>
    /// Interaction logic for ImageLoader.xaml
    /// </summary>
    public partial class ImageLoader : UserControl
    {
        private IImageLoader _imageLoader;

        public ImageLoader()
        {
            this.InitializeComponent();

            _imageLoader = new ImageLoaderTypeFactory().Create(ImageLoaderType.Pdf);
        }

        public ImageLoaderType UriType
        {
            get { return _imageLoader.ImageLoaderType; }
            // A fresh factory is asked for a loader, and the getter then reports that loader's own
            // type rather than the value that was assigned.
            set { _imageLoader = new ImageLoaderTypeFactory().Create(value); }
        }

        public string Uri { get; set; }

        public ImageSource ErrorImage { get; set; }

        public ImageSource EmptyImage { get; set; }
    }
}
