using System;
using System.IO;
using System.Linq;
using iTextSharp.text.pdf;
using AbSettings;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PDFCompressor.Tests
{
    /// <summary>What App's static constructor sets up, for a settings folder of the tests' own.</summary>
    public static class TestEnvironment
    {
        static TestEnvironment()
        {
            G.S.AppName = "PDFCompressor.Tests";
            G.S.AppVersion = C.S.AppVersion;
            G.S.ApplicationTitle = C.S.ApplicationTitle;
            G.S.BuyLink_de = C.S.BuyLink_de;
            G.S.BuyLink_en = C.S.BuyLink_en;
        }

        public static string Data(string name)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", name);
        }

        /// <summary>The stream of the one image on the first page of a test PDF.</summary>
        public static PRStream ImageStream(string name)
        {
            var reader = new PdfReader(Data(name));
            var resources = (PdfDictionary)PdfReader.GetPdfObject(reader.GetPageN(1).Get(PdfName.RESOURCES));
            var xObject = (PdfDictionary)PdfReader.GetPdfObject(resources.Get(PdfName.XOBJECT));
            return (PRStream)xObject.GetAsStream(xObject.Keys.Single());
        }

        /// <summary>A new empty folder for one test's files.</summary>
        public static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "PDFCompressor.Tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        public static void Init()
        {
        }
    }
}
