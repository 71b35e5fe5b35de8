/*
 * Reads PDFs with iText: ReadPdfFile extracts the plain text of every page in order, and
 * GetPageCount returns the number of pages, remembering each successful count by file name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Text;
using iTextSharp.text.pdf;
using iTextSharp.text.pdf.parser;

namespace PDFCompressor.BusinessLayer
{
    public class PdfReaderImpl
    {
        public static string ReadPdfFile(string fileName)
        {
            StringBuilder text = new StringBuilder();

            // A missing file gives an empty string rather than an error.
            if (File.Exists(fileName))
            {
                PdfReader pdfReader = new PdfReader(fileName);

                for (int page = 1; page <= pdfReader.NumberOfPages; page++)
                {
                    // A new strategy is created for each page, so text from one page does not
                    // carry over into the next.
                    ITextExtractionStrategy strategy = new SimpleTextExtractionStrategy();
                    string tempString = PdfTextExtractor.GetTextFromPage(pdfReader, page, strategy);
                    // Turns the text into UTF-8 bytes and back into a string, which keeps every
                    // character.
                    tempString = Encoding.UTF8.GetString(Encoding.Convert(Encoding.UTF8, Encoding.UTF8, Encoding.UTF8.GetBytes(tempString)));
                    text.Append(tempString);
                }

                pdfReader.Close();
            }

            return text.ToString();
        }

        /// <summary>
        /// Keyed by the path string exactly as given, so the same file under another spelling is
        /// read again, and a cached count is kept even if the file changes later.
        /// </summary>
        static Dictionary<string, int> _pageCountCache = new Dictionary<string, int>();

        public static int GetPageCount(string fileName)
        {
            int pageCount;

            if (_pageCountCache.TryGetValue(fileName, out pageCount))
            {
                return pageCount;
            }

            PdfReader reader = null;

            try
            {
                reader = new PdfReader(fileName);
                pageCount = reader.NumberOfPages;
                _pageCountCache.Add(fileName, pageCount);
            }
            catch (Exception)
            {
                // Any failure to open or read the file gives 0, which is not cached, so the next
                // call tries again.
                pageCount = 0;
            }
            finally
            {
                if (reader != null)
                    reader.Close();

            }

            return pageCount;
        }


    }
}
