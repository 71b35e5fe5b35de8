// Replacement for the iTextSharp assembly (namespace iTextSharp.text.pdf.parser), which can't be had
// here: images of a PDF as image files, with PDFsharp's filters, and text, handed on to PdfPig.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using UglyToad.PdfPig.DocumentLayoutAnalysis.TextExtractor;

namespace iTextSharp.text.pdf.parser
{
    public class PdfImageObject
    {
        private readonly PRStream _stream;

        public PdfImageObject(PRStream stream)
        {
            _stream = stream;
        }

        /// <summary>
        /// The bytes of an image file: DCT gives the JPEG itself, Flate a PNG, CCITTFax a TIFF
        /// holding the fax data. Any other filter throws.
        /// </summary>
        public byte[] GetImageAsBytes()
        {
            string filter = _stream.Get(PdfName.FILTER).ToString().Trim('[', ']');
            byte[] raw = PdfReader.GetStreamBytesRaw(_stream);
            var parms = PdfReader.Parms(_stream.Get(PdfName.DECODEPARMS));
            int width = PdfReader.Integer(_stream, "/Width", 0);
            int height = PdfReader.Integer(_stream, "/Height", 0);
            if (filter == PdfName.DCTDECODE.ToString())
                return raw;
            if (filter == PdfName.FLATEDECODE.ToString())
                return Png(PdfReader.DecodePredictor(PdfReader.FlateDecode(raw), parms), width, height);
            if (filter == PdfName.CCITTFAXDECODE.ToString())
                return Tiff(raw, parms, width, height);
            throw new NotSupportedException("Unsupported image filter " + filter);
        }

        private byte[] Png(byte[] samples, int width, int height)
        {
            int bpc = PdfReader.Integer(_stream, "/BitsPerComponent", 8);
            var colorSpace = _stream.Get(PdfName.COLORSPACE);
            bool gray = colorSpace != null && colorSpace.ToString() == "/DeviceGray";
            // Only three kinds of samples pass this check: 8-bit DeviceGray, 8-bit DeviceRGB and
            // 1-bit DeviceGray. iTextSharp's PdfImageObject also turns indexed colour spaces and
            // other bit depths into PNGs.
            if ((bpc != 8 || !gray && (colorSpace == null || colorSpace.ToString() != "/DeviceRGB")) && !(bpc == 1 && gray))
                throw new NotSupportedException("Unsupported samples " + bpc + " " + colorSpace);
            int rowLength = bpc == 1 ? (width + 7) / 8 : width * (gray ? 1 : 3);
            using (var bitmap = new Bitmap(width, height, PixelFormat.Format24bppRgb))
            {
                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < width; x++)
                    {
                        int i = y * rowLength;
                        Color c;
                        if (bpc == 1)
                            c = (samples[i + x / 8] & (0x80 >> (x % 8))) != 0 ? Color.White : Color.Black;
                        else if (gray)
                            c = Color.FromArgb(samples[i + x], samples[i + x], samples[i + x]);
                        else
                            c = Color.FromArgb(samples[i + x * 3], samples[i + x * 3 + 1], samples[i + x * 3 + 2]);
                        bitmap.SetPixel(x, y, c);
                    }
                }
                using (var ms = new MemoryStream())
                {
                    bitmap.Save(ms, ImageFormat.Png);
                    return ms.ToArray();
                }
            }
        }

        /// <summary>A one-strip TIFF around the fax data, with its K, Columns, Rows and BlackIs1.</summary>
        private static byte[] Tiff(byte[] fax, PdfDictionary parms, int width, int height)
        {
            int k = parms == null ? 0 : PdfReader.Integer(parms, "/K", 0);
            int columns = parms == null ? 1728 : PdfReader.Integer(parms, "/Columns", 1728);
            int rows = parms == null ? 0 : PdfReader.Integer(parms, "/Rows", 0);
            var black = parms == null ? null : parms.Get(PdfName.Get("BlackIs1"));
            bool blackIs1 = black != null && black.ToString() == "true";
            var tags = new[]
            {
                new[] { 256, columns }, new[] { 257, rows > 0 ? rows : height }, new[] { 258, 1 },
                new[] { 259, k < 0 ? 4 : 3 }, new[] { 262, blackIs1 ? 1 : 0 }, new[] { 273, 0 },
                new[] { 277, 1 }, new[] { 278, rows > 0 ? rows : height }, new[] { 279, fax.Length },
                new[] { 292, k > 0 ? 1 : 0 }
            };
            int dataOffset = 8 + 2 + tags.Length * 12 + 4;
            using (var ms = new MemoryStream())
            using (var writer = new BinaryWriter(ms))
            {
                writer.Write(new byte[] { (byte)'I', (byte)'I', 42, 0 });
                writer.Write(8);
                writer.Write((short)tags.Length);
                foreach (var tag in tags)
                {
                    writer.Write((short)tag[0]);
                    writer.Write((short)4);
                    writer.Write(1);
                    writer.Write(tag[0] == 273 ? dataOffset : tag[1]);
                }
                writer.Write(0);
                writer.Write(fax);
                return ms.ToArray();
            }
        }
    }

    public interface ITextExtractionStrategy
    {
    }

    /// <summary>Takes the text in the order the page's content draws it.</summary>
    public class SimpleTextExtractionStrategy : ITextExtractionStrategy
    {
    }

    public static class PdfTextExtractor
    {
        /// <summary>
        /// The strategy argument is ignored, and the text always comes from PdfPig's content-order
        /// extractor. In iTextSharp, the strategy passed in decides how the page text is gathered
        /// and ordered.
        /// </summary>
        public static string GetTextFromPage(PdfReader reader, int pageNumber, ITextExtractionStrategy strategy)
        {
            using (var document = UglyToad.PdfPig.PdfDocument.Open(reader.FileBytes))
            {
                return ContentOrderTextExtractor.GetText(document.GetPage(pageNumber));
            }
        }
    }
}
