/*
 * Re-encodes JPEG images inside a PDF. Compress loads the whole input into a PdfReader, and
 * CompressImages opens a stamper on the output and walks every page. ProcessPage visits each
 * XObject, and ProcessXObject sends indirect image streams through GetCompressedImage before
 * ExchangeImage puts the result in. Only DCTDecode images change. A failure on one XObject skips
 * just that entry, while any other failure makes Compress return false.
 */
using PDFCompressor.Business;
using AbSettings;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace PDFCompressor.BusinessLayer
{
    public partial class ItextSharpCompressor : IPdfCompressor
    {
        public bool Compress(FileInfo inputFile, FileInfo outputFile = null)
        {
            if (outputFile == null)
            {
                outputFile = inputFile;
                // With no output file, nothing is written and the result is false.
                return false;
            }

            try
            {
                string smallPdf = outputFile.FullName;
                PdfReader reader;
                // The reader reads the input whole, so the stream is closed at once and the
                // source may be overwritten.
                using (var input = inputFile.OpenRead())
                {
                    reader = new PdfReader(input);
                }

                CompressImages(reader, smallPdf);
            }
            catch (Exception e)
            {
                // Any exception, from reading the input to writing the output, reports false, and
                // an output file already created by FileMode.Create stays on disk.
                return false;
            }

            return true;
        }

        private void ProcessPage(PdfStamper stamper, int pageNum, PdfReader reader)
        {
            PdfDictionary pg = reader.GetPageN(pageNum);
            // A page with no Resources entry makes res null, and the resulting exception is not
            // caught here, so the whole Compress call returns false.
            PdfDictionary res = (PdfDictionary)PdfReader.GetPdfObject(pg.Get(PdfName.RESOURCES));
            PdfDictionary xObject = (PdfDictionary)PdfReader.GetPdfObject(res.Get(PdfName.XOBJECT));

            if (xObject != null)
            {
                foreach (PdfName pdfName in xObject.Keys)
                {
                    // An image that cannot be decoded, or that has no Filter or Subtype, is
                    // skipped without stopping the rest of the page.
                    try
                    {
                        PdfObject obj = xObject.Get(pdfName);
                        ProcessXObject(obj, reader, stamper);
                    }
                    catch (Exception e)
                    {
                    }
                }
            }
        }

        private void ProcessXObject(PdfObject obj, PdfReader reader, PdfStamper stamper)
        {
            // Direct objects are skipped, so only referenced objects are resolved and checked.
            if (obj.IsIndirect())
            {
                PdfDictionary pdfDictionary = (PdfDictionary)PdfReader.GetPdfObject(obj);
                PdfObject pdfObjectSubType = pdfDictionary.Get(PdfName.SUBTYPE);

                if (pdfObjectSubType.Equals(PdfName.IMAGE))
                {
                    // Raw bytes are the still-encoded stream data, so a DCTDecode image arrives as
                    // a complete JPEG file that GDI+ can read.
                    byte[] imgBytes = PdfReader.GetStreamBytesRaw((PRStream)pdfDictionary);

                    byte[] compressedImageArray = GetCompressedImage(pdfDictionary.Get(PdfName.FILTER), imgBytes);

                    ExchangeImage(compressedImageArray, obj, stamper);
                }
            }
        }

        private byte[] GetCompressedImage(PdfObject pdfObject, byte[] oldBytes)
        {
            string pdfObjectString = pdfObject.ToString();

            if (pdfObjectString.Equals(PdfName.DCTDECODE.ToString()))
            {
                byte[] compressedArray = null;

                using (var ms = new MemoryStream(oldBytes))
                {
                    using (var img = System.Drawing.Image.FromStream(ms))
                    {
                        using (System.Drawing.Image imageToCompress = img)
                        {
                            // Quality 90 on the 0 to 100 JPEG scale.
                            long compression = 90;
                            compressedArray = ConvertImageToBytes(imageToCompress, compression);
                        }
                    }
                }

                return compressedArray;
            }

            return oldBytes;
        }

        private void CompressImages(PdfReader reader, string smallPdf)
        {
            using (FileStream fs = new FileStream(smallPdf, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                using (PdfStamper pdfStamper = new PdfStamper(reader, fs))
                {
                    int pageCount = reader.NumberOfPages;

                    // iText numbers pages from 1, so the loop runs from 1 through NumberOfPages
                    // inclusive.
                    for (int m = 1; m <= pageCount; ++m)
                        ProcessPage(pdfStamper, m, reader);

                    // Full compression is turned on before Close, because the output is written
                    // when the stamper closes.
                    pdfStamper.SetFullCompression();
                    pdfStamper.Close();
                }
            }
        }

        private static byte[] ConvertImageToBytes(System.Drawing.Image image, long compressionLevel)
        {
            // Clamps the level into 0..100, so 150 becomes 100 and -5 becomes 0.
            if (compressionLevel < 0L)
                compressionLevel = 0L;
            else if (compressionLevel > 100L)
                compressionLevel = 100L;

            ImageCodecInfo encoder = GetEncoder(ImageFormat.Jpeg);

            System.Drawing.Imaging.Encoder qualityEncoder = System.Drawing.Imaging.Encoder.Quality;
            EncoderParameters encoderParams = new EncoderParameters(1);

            EncoderParameter encodePars = new EncoderParameter(qualityEncoder, compressionLevel);
            encoderParams.Param[0] = encodePars;

            using (var byteStream = new MemoryStream())
            {
                image.Save(byteStream, encoder, encoderParams);
                return byteStream.ToArray();
            }
        }

        private static ImageCodecInfo GetEncoder(ImageFormat format)
        {
            ImageCodecInfo[] encoders = ImageCodecInfo.GetImageDecoders();

            foreach (ImageCodecInfo encoder in encoders)
            {
                // Matches on the codec's format GUID, and null comes back when no codec matches.
                if (encoder.FormatID == format.Guid)
                    return encoder;
            }

            return null;
        }
    }
}
