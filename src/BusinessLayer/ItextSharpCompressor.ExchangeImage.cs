using iTextSharp.text.pdf;

namespace PDFCompressor.BusinessLayer
{
    public partial class ItextSharpCompressor
    {
        /// <summary>
        /// Puts the new bytes into the image's stream in place of the old ones. The filter and its
        /// parameters stay, since the new bytes are those of the JPEG that was re-encoded, or the
        /// old bytes themselves.
        /// </summary>
        private void ExchangeImage(byte[] compressedImageArray, PdfObject obj, PdfStamper stamper)
        {
            var stream = (PRStream)PdfReader.GetPdfObject(obj);
            PdfObject filter = stream.Get(PdfName.FILTER);
            PdfObject decodeParms = stream.Get(PdfName.DECODEPARMS);

            stream.SetData(compressedImageArray, false, PdfStream.BEST_COMPRESSION);

            stream.Put(PdfName.FILTER, filter);
            if (decodeParms != null)
            {
                stream.Put(PdfName.DECODEPARMS, decodeParms);
            }
        }
    }
}
