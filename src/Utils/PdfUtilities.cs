/*
 * Renders one PDF page to a WPF image through Ghostscript. GenerateImages asks the wrapper for the
 * rendered page as a stream. StreamToImage then decodes that stream completely into a frozen
 * bitmap converted to 24-bit BGR, so the stream can be released once decoding ends.
 */
namespace PDFCompressor.Utils
{
  using System.Collections.Generic;
  using System.IO;
  using System.Windows;
  using System.Windows.Media;

  using GhostscriptSharp;

  static class PdfUtilities
  {
      private static Dictionary<string, ImageSource> _pictureCache = new Dictionary<string, ImageSource>();

    /// <summary>
    /// Load the images of the files.
    /// </summary>
    /// <param name="path"></param>
    /// <param name="guid"></param>
    public static ImageSource GenerateImages(string path, string guid, int width, int height, int page = 1)
    {
      // A null path returns null without calling Ghostscript.
      if (path == null)
      {
        return null;
      }

      using (Stream stream = GhostscriptWrapper.GetStreamFromPdf(path, page, width, height))
      {
          ImageSource source;

          // A zero-length stream means no page image was produced, so the caller gets null.
          if (stream.Length != 0)
          {
              source = StreamToImage((FileStream)stream, width, height);
              stream.Close();
              stream.Dispose();
          }
          else
          {
              source = null;
          }              

        return source;
      }
    }

    private static ImageSource StreamToImage(FileStream stream, int width, int height)
    {
      // Rewind first, because the bitmap decoder reads from the current position.
      stream.Seek(0, System.IO.SeekOrigin.Begin);

      var image = new System.Windows.Media.Imaging.BitmapImage();
      image.BeginInit();
      image.StreamSource = stream;
      // OnLoad reads the whole stream during EndInit, which is what allows closing it afterward.
      image.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
      image.EndInit();
      image.Freeze();

      var imageProperScale = new System.Windows.Media.Imaging.FormatConvertedBitmap(image, PixelFormats.Bgr24, null, 0);
      return imageProperScale;
    }

    private static bool bol = true;
  }
}
