/*
 * Mutable record of an open PDF: its path, quality, sizes as text, page count and current page.
 */
namespace PDFCompressor.Model
{
  public class OpenDocument
  {
    public string FilePath;
    public string Quality;
    public string Size;
    public string CompressedSize;
    public int Pages;
    public int ActualPage;
  }
}
