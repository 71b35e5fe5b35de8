/*
 * Builds one PdfImageLoader tagged as Pdf per factory and hands that same instance back from every
 * Create call.
 */
using PDFCompressor.Utils;

namespace PDFCompressor.View.UserControls
{
  public class ImageLoaderTypeFactory
  {
    private IImageLoader _imgLoader;

    public ImageLoaderTypeFactory()
    {
       _imgLoader = new PdfImageLoader();
        _imgLoader.ImageLoaderType = ImageLoaderType.Pdf;

    }


    public IImageLoader Create(ImageLoaderType type)
    {
      return _imgLoader;
    }
  }
}
