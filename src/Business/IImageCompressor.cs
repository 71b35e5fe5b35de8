using System.Drawing.Imaging;
using iTextSharp.text.pdf;

namespace PDFCompressor.Business
{
    /// <summary>
    /// Re-encodes one image stream of a PDF.
    /// </summary>
    public interface IImageCompressor
    {
        void Load(PdfDictionary source, int quality);

        bool IsSmaller { get; }

        ImageFormat ImgFormat { get; }

        byte[] ByteArray { get; }
    }
}
