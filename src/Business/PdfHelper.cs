/*
 * Static helpers around iText streams that pull image bytes or a GDI+ image out of a PDF image
 * stream, inflate a deflate-compressed file with either iText or .NET, and rewrite a PDF through a
 * stamper.
 */
using iTextSharp.text.pdf;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using iTextSharp.text.pdf.parser;

namespace PDFCompressor.Business
{
    public class PdfHelper
    {
        public static Image CreateImageFromPrStream(PRStream streamObject)
        {
            var byteArray = CreateByteArrayFromPrStream(streamObject);

            if(byteArray != null)
            {
                // GDI+ needs its stream open for the image's whole lifetime, so the stream is
                // left to the image.
                return Image.FromStream(new MemoryStream(byteArray));
            }

            // Null comes back when the stream's filter is not one that CreateByteArrayFromPrStream
            // decodes.
            return null;
        }

        public static byte[] CreateByteArrayFromPrStream(PRStream streamObject)
        {
            var filterObject = streamObject.Get(PdfName.FILTER);
            // A stream with no FILTER entry matches no filter below.
            var filter = filterObject == null ? string.Empty : filterObject.ToString();

            // Only DCTDecode, FlateDecode and CCITTFaxDecode are accepted, and any other filter
            // value gives null.
            if (filter.Equals(PdfName.DCTDECODE.ToString()) || filter.Equals(PdfName.FLATEDECODE.ToString()) || filter.Equals(PdfName.CCITTFAXDECODE.ToString()))
            {
                var pdfImage = new PdfImageObject(streamObject);
                return pdfImage.GetImageAsBytes();
            }

            return null;
        }

        public static void FlatDecode(string inputFile, string outputFile)
        {
            byte[] flateBytes = File.ReadAllBytes(inputFile);
            // The whole file is read into memory and inflated as a zlib stream.
            byte[] decodedBytes = PdfReader.FlateDecode(flateBytes);
            PdfReader.DecodePredictor(decodedBytes, null);
            File.WriteAllBytes(outputFile, decodedBytes);
        }

        public static void FlatDecodeDotNet(string inputFile, string outputFile)
        {
            FileStream originalStream = new FileStream(inputFile, FileMode.Open);
            // Skips the two-byte zlib header, since DeflateStream reads raw deflate data only.
            originalStream.ReadByte();
            originalStream.ReadByte();

            DeflateStream inputStream = new DeflateStream(originalStream, CompressionMode.Decompress);

            // Disposing the DeflateStream also closes the file stream under it.
            using (inputStream)
            using (Stream outputStream = File.Create(outputFile))
            {
                inputStream.CopyTo(outputStream);
            }
        }

        public static void UncompressXRefFromPdf(string src, string dest)
        {
            // Read existing PDF
            PdfReader reader = new PdfReader(src);
            // Open a file for writing the result
            PdfStamper stamper = new PdfStamper(reader, new FileStream(dest, FileMode.Create));
            // Close the resources
            stamper.Close();
            // The stamper writes dest when it is closed and still reads from the reader at that
            // point, so the reader is closed afterwards.
            reader.Close();
        }
    }
}
