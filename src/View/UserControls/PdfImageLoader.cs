/*
 * Renders a preview of one PDF page by passing the uri and page id to PdfUtilities.GenerateImages.
 */
using System.Windows.Media;
using PDFCompressor.Utils;

namespace PDFCompressor.View.UserControls
{
  public class PdfImageLoader : IImageLoader
  {
    public ImageSource Load(string uri, int id)
    {
      return PdfUtilities.GenerateImages(uri, "BLA", 300, 425, id);
    }

    public ImageLoaderType ImageLoaderType { get; set; }
  }
}
