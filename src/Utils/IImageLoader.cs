/*
 * Declares a loader that gives a WPF ImageSource for a uri and an id, with a settable kind whose
 * only value is Pdf.
 */
namespace PDFCompressor.Utils
{
  using System.Windows.Media;

  public enum ImageLoaderType
  {
    Pdf
  }

  public interface IImageLoader
  {
    ImageSource Load(string uri, int id);

    ImageLoaderType ImageLoaderType { get; set; }
  }
}
