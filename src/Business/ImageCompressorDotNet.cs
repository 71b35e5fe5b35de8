/*
 * Re-encodes one image stream from a PDF with System.Drawing so the caller can check whether the
 * result is smaller than the stored bytes. Load reads the raw stream, records its length and the
 * quality, then GetCompressedImage decodes the image through iTextSharp when its single filter is
 * DCT, Flate or CCITT fax, and returns the raw bytes unchanged for anything else. Fax images are
 * encoded as both TIFF and PNG and the smaller one is kept. Other images are shrunk by the quality
 * percentage (unless they carry a soft mask) and saved as JPEG at that same quality. Load must run
 * before IsSmaller or ByteArray is read, and each call overwrites ByteArray, ImgFormat and
 * Quality.
 */
using System.Drawing;
using System.Drawing.Imaging;

using System;
using System.IO;

using iTextSharp.text.pdf;
using iTextSharp.text.pdf.parser;

namespace PDFCompressor.Business
{
    public class ImageCompressorDotNet : IImageCompressor
    {
        /// <summary>
        /// Encoded length of the stream as stored in the PDF, which is the baseline that IsSmaller
        /// compares against.
        /// </summary>
        private int _lengthOld;

        public void Load(PdfDictionary source, int quality)
        {
            // The cast succeeds only for a stream read from a file; any other dictionary throws
            // InvalidCastException here.
            var pdfStream = (PRStream)source;
            // The raw bytes still have the stream's filters applied, so their length is the size
            // on disk.
            var bytes = PdfReader.GetStreamBytesRaw(pdfStream);

            Quality = quality;
            _lengthOld = bytes.Length;

            // Quality is assigned before this call because ConvertImageToBytes reads it through
            // GetCompressedImage.
            this.ByteArray = this.GetCompressedImage(source.Get(PdfName.FILTER), bytes, pdfStream);
        }

        public bool IsSmaller
        {
            get
            {
                // Stays false for streams that are returned unchanged, because their length equals
                // the old length.
                return ByteArray.Length < _lengthOld;
            }
        }

        /// <summary>
        /// Written as a side effect of ConvertImageToBytes, so it keeps the previous Load's value
        /// when the stream is passed through unchanged.
        /// </summary>
        public ImageFormat ImgFormat //hack to get img type 
        { get; private set; }

        public byte[] ByteArray
        { get; private set; }

        private byte[] GetCompressedImage(PdfObject pdfObject, byte[] oldBytes, PRStream streamObject)
        {
            // A single filter written as an array prints with brackets, so stripping them lets it
            // match a name. A chain of several filters, or none, matches no name and is left as is.
            var filter = (pdfObject == null ? string.Empty : pdfObject.ToString()).Replace("[", string.Empty).Replace("]", string.Empty);
            // A soft mask turns scaling off below, so the pixel dimensions of masked images stay
            // as they were.
            var hasMask = streamObject.Get(PdfName.SMASK) != null;

            if (filter.Equals(PdfName.DCTDECODE.ToString())
            ||  filter.Equals(PdfName.FLATEDECODE.ToString())
            ||  filter.Equals(PdfName.CCITTFAXDECODE.ToString())
            )
            {
                // PdfImageObject undoes the stream's filter, and GetImageAsBytes yields bytes that
                // Image.FromStream can read.
                var pdfImage = new PdfImageObject(streamObject);
                var sourceImageBytes = pdfImage.GetImageAsBytes();
                byte[] imageBytes = null;

                using (var ms = new MemoryStream(sourceImageBytes))
                {
                    using (var orginalImage = Image.FromStream(ms))
                    {
                        bool blackAndWhite = filter.Equals(PdfName.CCITTFAXDECODE.ToString());

                        imageBytes = this.ConvertImageToBytes(orginalImage, Quality, blackAndWhite,scale: !hasMask);      
                    }
                }

                return imageBytes;
            }

            // Covers JPX, chained filters and unfiltered streams; their length equals _lengthOld,
            // so IsSmaller reports false.
            return oldBytes;
        } 

        private byte[] ConvertImageToBytes(Image image, int compressionLevel, bool blackAndWhite = false, bool scale = true)
        {
            // Clamps to 1..100, so 0 becomes 1 and 150 becomes 100.
            if (compressionLevel <= 0)
            {
                compressionLevel = 1;
            }
            else if (compressionLevel > 100)
            {
                compressionLevel = 100;
            }

            EncoderParameter myEncoderParameter;
            ImageCodecInfo myImageCodecInfo = null;
            byte[] tiffBytes;
            byte[] pngBytes;
            byte[] jpgBytes;

            // The bilevel path ignores both compressionLevel and scale.
            if (blackAndWhite)
            {
                ImgFormat = ImageFormat.Tiff;
                myImageCodecInfo = this.GetEncoder(ImageFormat.Tiff);
                tiffBytes = this.CreateSmallestImageArray(image, myImageCodecInfo,
                   new EncoderParameter(System.Drawing.Imaging.Encoder.Compression, (long)EncoderValue.CompressionCCITT4)
                   );

                ImgFormat = ImageFormat.Png;
                myImageCodecInfo = this.GetEncoder(ImageFormat.Png);

                pngBytes = this.CreateSmallestImageArray(image, myImageCodecInfo,
                   new EncoderParameter(System.Drawing.Imaging.Encoder.Compression, (long)EncoderValue.CompressionLZW)
                   );

                // On a tie TIFF is kept, and ImgFormat is reset to TIFF because the PNG step
                // overwrote it.
                if (pngBytes.Length < tiffBytes.Length)
                {
                    return pngBytes;
                }

                ImgFormat = ImageFormat.Tiff;
                return tiffBytes;
            }
            

            if (scale)
            {
                // For example, quality 50 on a 1000x600 image gives 500x300 with both ratios 0.5,
                // and halving the DPI keeps the printed size. At quality 1 a 50-pixel side
                // truncates to 0, which resizeImage raises to 1.
                float ResizeFactor = compressionLevel / 100f;

                int newWidth = (int)(image.Width * ResizeFactor);
                float widthratio = (float)newWidth / (float)image.Width;

                int newHeight = (int)(image.Height * ResizeFactor);
                float heightratio = (float)newHeight / (float)image.Height;

                // resizeImage disposes the image it receives and returns a new Bitmap that this
                // method then owns.
                image = this.resizeImage(image, newWidth, newHeight);

                ((Bitmap)image).SetResolution(((Bitmap)image).HorizontalResolution * widthratio, ((Bitmap)image).VerticalResolution * heightratio);
            }

            ImgFormat = ImageFormat.Jpeg;
            // The same clamped value serves as both the scale percentage and the JPEG quality.
            myEncoderParameter = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)compressionLevel);
            myImageCodecInfo = this.GetEncoder(ImageFormat.Jpeg);

            jpgBytes = this.CreateSmallestImageArray(image, myImageCodecInfo, myEncoderParameter);
            // Disposes only the bitmap created by resizing; an unscaled image still belongs to
            // GetCompressedImage's using block.
            if (scale)
                image.Dispose();
            
            return jpgBytes;
        }

        public System.Drawing.Image resizeImage(System.Drawing.Image imgPhoto, int newWidth, int newHeight)
        {

            // Floors zero sizes so that the Bitmap constructor gets positive dimensions.
            if (newWidth == 0) newWidth = 1;
            if (newHeight == 0) newHeight = 1;
            int sourceWidth = imgPhoto.Width;
            int sourceHeight = imgPhoto.Height;

            // A target box of the other orientation is turned to match the source.
            if ((sourceWidth < sourceHeight) != (newWidth < newHeight))
            {
                int buff = newWidth;

                newWidth = newHeight;
                newHeight = buff;
            }

            int sourceX = 0, sourceY = 0, destX = 0, destY = 0;
            float nPercent = 0, nPercentW = 0, nPercentH = 0;

            nPercentW = ((float)newWidth / (float)sourceWidth);
            nPercentH = ((float)newHeight / (float)sourceHeight);
            if (nPercentH < nPercentW)
            {
                nPercent = nPercentH;
                destX = System.Convert.ToInt16((newWidth -
                          (sourceWidth * nPercent)) / 2);
            }
            else
            {
                nPercent = nPercentW;
                destY = System.Convert.ToInt16((newHeight -
                          (sourceHeight * nPercent)) / 2);
            }

            // The new bitmap copies the source's pixel format and resolution, which
            // ConvertImageToBytes may adjust afterwards.
            Bitmap bmPhoto = new Bitmap(newWidth, newHeight, imgPhoto.PixelFormat);

            bmPhoto.SetResolution(imgPhoto.HorizontalResolution,
                    imgPhoto.VerticalResolution);

            System.Drawing.Graphics grPhoto = System.Drawing.Graphics.FromImage(bmPhoto);
            grPhoto.Clear(System.Drawing.Color.Black);
            grPhoto.InterpolationMode =
                System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;


            // The destination rectangle extends one pixel past every edge, and the whole source is
            // stretched over it, so the output takes the target box's aspect ratio.
            grPhoto.DrawImage(imgPhoto,
                new System.Drawing.Rectangle(-1, -1, newWidth + 1, newHeight + 1),
                new System.Drawing.Rectangle(sourceX, sourceY, sourceWidth, sourceHeight),
                System.Drawing.GraphicsUnit.Pixel);

            grPhoto.Dispose();
            // The input is disposed here, so callers must not use imgPhoto after this call.
            imgPhoto.Dispose();
            return bmPhoto;
        }


        /// <summary>
        /// Encodes once for each parameter and keeps the shortest result, with the earlier one
        /// winning ties. Every caller here passes a single parameter, so this is one encode.
        /// </summary>
        private byte[] CreateSmallestImageArray(System.Drawing.Image image, ImageCodecInfo imageEncoder, params EncoderParameter[] myEncoderParameters)
        {
            byte[] smallestArray = null;
            // Reached only when null is passed explicitly in place of the params array.
            if (myEncoderParameters == null)
            {
                return this.CreateImageArray(image, imageEncoder, null);
            }

            foreach (var myEncoderParameter in myEncoderParameters)
            {
                var array = this.CreateImageArray(image, imageEncoder, myEncoderParameter);

                if (smallestArray == null || array.Length < smallestArray.Length)
                {
                    smallestArray = array;
                }
            }

            return smallestArray;
        }

        private byte[] CreateImageArray(Image image, ImageCodecInfo imageEncoder, EncoderParameter myEncoderParameter)
        {
            EncoderParameters encoderParameters;

            // A null parameter yields an empty parameter set, so the encoder uses its defaults.
            if (myEncoderParameter == null)
            {
                encoderParameters = new EncoderParameters(0);
            }
            else
            {
                encoderParameters = new EncoderParameters(1);
                encoderParameters.Param[0] = myEncoderParameter;
            }


            using (MemoryStream stream2 = new MemoryStream())
            {
                image.Save(stream2, imageEncoder, encoderParameters);

                return stream2.ToArray();
            }
        }

        private ImageCodecInfo GetEncoder(ImageFormat format)
        {
            // Matches the format's Guid against FormatID across the codecs listed, and returns
            // null when none matches.
            ImageCodecInfo[] codecs = ImageCodecInfo.GetImageDecoders();

            foreach (ImageCodecInfo codec in codecs)
            {
                if (codec.FormatID == format.Guid)
                {
                    return codec;
                }
            }
            return null;
        }

        /// <summary>
        /// Holds the value as passed to Load, before clamping, because ConvertImageToBytes clamps
        /// only its own copy.
        /// </summary>
        public int Quality
        {
            get;
            private set;
        }
    }
}
