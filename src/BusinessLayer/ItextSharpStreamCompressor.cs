/*
 * Shrinks a PDF by re-encoding its images through an IImageCompressor and swapping each smaller
 * result into the original image object. CompressImages drops unused objects and opens a
 * best-compression stamper at version 1.6 or higher. It then calls ProcessPage for every page,
 * which hands each XObject stream to ProcessXObject. ProcessXObject loads images at Quality and
 * calls ExchangeImage only when the result is smaller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using iTextSharp.text;
using iTextSharp.text.pdf;
using PDFCompressor.Business;

namespace PDFCompressor.BusinessLayer
{
    public class ItextSharpStreamCompressor : IPdfCompressor
    {
        /// <summary>
        /// One compressor instance is reused for every image, so IsSmaller and ByteArray reflect
        /// the most recent Load call.
        /// </summary>
        private readonly IImageCompressor _compressedImage;

        public ItextSharpStreamCompressor(int quality, bool lossyCompressionOnMax = false)
        {
            Quality = quality;
            LossyCompressionOnMax = lossyCompressionOnMax;
            _compressedImage = new ImageCompressorDotNet();
        }

        public int Quality { get; set; }
        public bool LossyCompressionOnMax { get; set; }

        public bool Compress(FileInfo inputFile, FileInfo outputFile = null)
        {
            if (outputFile == null)
            {
                outputFile = inputFile;
                return false;
            }

            try
            {
                string smallPdf = outputFile.FullName;
                PdfReader reader;
                using (var input = inputFile.OpenRead())
                {
                    reader = new PdfReader(input);
                }

                CompressImages(reader, smallPdf);
            }
            catch (Exception e)
            {
                return false;
            }

            return true;
        }

        private void ProcessPage(PdfStamper stamper, int pageNum, PdfReader reader)
        {
            PdfDictionary pg = reader.GetPageN(pageNum);
            PdfDictionary res = (PdfDictionary)PdfReader.GetPdfObject(pg.Get(PdfName.RESOURCES));
            PdfDictionary xObject = (PdfDictionary)PdfReader.GetPdfObject(res.Get(PdfName.XOBJECT));

            // Each page's content is written back through SetPageContent on every page, even when
            // its images are skipped.
            reader.SetPageContent(pageNum, reader.GetPageContent(pageNum));
            // Images are processed when LossyCompressionOnMax is set, or otherwise only when
            // Quality is not 100; for example, Quality 100 with the flag off leaves every image as
            // it is.
            if (xObject != null && (!LossyCompressionOnMax && Quality != 100 || LossyCompressionOnMax))
            {
                foreach (PdfName pdfName in xObject.Keys)
                {
                    try
                    {
                        // GetAsStream gives null for entries that are not streams, and the
                        // exception that follows is swallowed so the entry is skipped.
                        PRStream obj = (PRStream)xObject.GetAsStream(pdfName);
                        ProcessXObject(obj, reader, stamper);
                    }
                    catch (Exception e)
                    {
                    }
                }
            }
        }

        public void DeflateStream(PRStream orig)
        {
            var fds = new MemoryStream(PdfReader.GetStreamBytesRaw(orig));
            // Only streams without a Filter are deflated and tagged FlateDecode, and
            // already-filtered streams are left alone.
            bool compressed = !(orig.Get(PdfName.FILTER) == null);
            if (!compressed)
            {
                orig.SetData(fds.ToArray(), true, PdfStream.BEST_COMPRESSION);
                orig.Put(PdfName.FILTER, PdfName.FLATEDECODE);
            }
        }

        public void ReplaceStream(PRStream orig, PdfStream stream, PdfDictionary oldImgObject)
        {
            // Keeps the old dictionary entries, minus Decode, to fill gaps after the new image's
            // entries are copied in.
            var oldImageDictionary = new Dictionary<PdfName, PdfObject>();
            foreach (var key in oldImgObject.Keys)
            {
                if (key != PdfName.DECODE)
                {
                    oldImageDictionary.Add(key, oldImgObject.Get(key));
                }
            }

            var fds = new MemoryStream();
            stream.WriteContent(fds);
            orig.SetData(fds.ToArray(), false, PdfStream.BEST_COMPRESSION);

            // New entries override old ones, and the later loop only adds back old keys that the
            // new image lacks.
            foreach (var key in stream.Keys)
            {
                if (key != PdfName.DECODE)
                {
                    orig.Put(key, stream.Get(key));
                }
            }

            foreach (var pair in oldImageDictionary)
            {
                if (!orig.Contains(pair.Key) && !pair.Key.Equals(PdfName.DECODE))
                {
                    orig.Put(pair.Key, pair.Value);
                }
            }
        }

        private void ProcessXObject(PRStream obj, PdfReader reader, PdfStamper stamper)
        {
            PdfDictionary dict = (PdfDictionary)PdfReader.GetPdfObject(obj);
            PdfObject pdfObjectSubType = dict.Get(PdfName.SUBTYPE);
            if (pdfObjectSubType.Equals(PdfName.IMAGE))
            {
                // Load runs the image through the compressor at the current Quality, and the
                // stream is changed only when the result is smaller.
                _compressedImage.Load(dict, Quality);
                if (_compressedImage.IsSmaller)
                    ExchangeImage(_compressedImage, obj, stamper, dict);
            }
            else if (pdfObjectSubType.ToString() != PdfName.FORM.ToString())
            {
                try
                {
                    var objBytes = PdfReader.GetStreamBytesRaw((PRStream)dict);
                }
                catch (Exception e)
                {

                }
            }
        }

        private void ExchangeImage(IImageCompressor compressedImageParam, PRStream obj, PdfStamper stamper, PdfDictionary oldImgObject)
        {
            Image newImage;

            using (var ms = new MemoryStream(compressedImageParam.ByteArray))
            {
                using (var img = System.Drawing.Image.FromStream(ms))
                {
                    // The iText image is built from the decoded GDI+ bitmap in the compressor's
                    // ImgFormat, while the memory stream is still open.
                    newImage = Image.GetInstance(img, compressedImageParam.ImgFormat);
                    newImage.SimplifyColorspace();
                    newImage.CompressionLevel = PdfStream.BEST_COMPRESSION;
                }
            }

            {
                var newPdfImg = new PdfImage(newImage, "", null);

                // The new data and keys go into the existing stream object, so references to it
                // elsewhere in the file stay valid.
                ReplaceStream(obj, newPdfImg, oldImgObject);

                newPdfImg.FlateCompress(PdfStream.BEST_COMPRESSION);
            }
        }

        private void CompressImages(PdfReader reader, string smallPdf)
        {
            using (FileStream fs = new FileStream(smallPdf, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                // Dropping unused objects before stamping keeps them out of the output.
                reader.RemoveUnusedObjects();

                // Raises the version to at least '6', so a 1.4 file is written as 1.6 while a 1.7
                // file stays 1.7.
                char pdfVersion = reader.PdfVersion > '6' ? reader.PdfVersion : '6';

                using (PdfStamper pdfStamper = new PdfStamper(reader, fs, pdfVersion))
                {
                    pdfStamper.Writer.CompressionLevel = PdfStream.BEST_COMPRESSION;
                    int pageCount = reader.NumberOfPages;

                    for (int m = 1; m <= pageCount; ++m)
                    {
                        ProcessPage(pdfStamper, m, reader);
                    }

                    pdfStamper.SetFullCompression();
                    pdfStamper.Close();
                }
            }
        }
        
    }
}
