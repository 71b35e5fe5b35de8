/*
 * Tests reading and decoding of PDFs: page count and text, images built from PDF image streams,
 * Flate decoding and rewriting of the cross-reference table. It also covers page navigation in the
 * viewer model and a round trip through the serializer. The files come from the test data folder,
 * and any output goes to a new temp folder.
 */
using System;
using System.Drawing.Imaging;
using System.IO;
using PDFCompressor.Business;
using PDFCompressor.BusinessLayer;
using PDFCompressor.ViewModel;
using Xunit;

namespace PDFCompressor.Tests
{
    public class ReadingTests
    {
        public ReadingTests()
        {
            TestEnvironment.Init();
        }

        [Fact]
        public void PageCountAndText()
        {
            string notPdf = Path.Combine(TestEnvironment.NewFolder(), "note.pdf");
            File.WriteAllText(notPdf, "no pdf here");

            Assert.Equal(1, PdfReaderImpl.GetPageCount(TestEnvironment.Data("text.pdf")));
            // A text file with a .pdf name yields 0 pages rather than an exception.
            Assert.Equal(0, PdfReaderImpl.GetPageCount(notPdf));
            Assert.Contains("Hello compressed world", PdfReaderImpl.ReadPdfFile(TestEnvironment.Data("text.pdf")));
            // Non-ASCII characters must survive text extraction.
            Assert.Contains("Grüße", PdfReaderImpl.ReadPdfFile(TestEnvironment.Data("text.pdf")));
        }

        [Fact]
        public void ImageFromStreamCanBeSavedLater()
        {
            // The bytes taken from the photo's stream must decode to an image 1600 pixels wide.
            using (var image = System.Drawing.Image.FromStream(new MemoryStream(PdfHelper.CreateByteArrayFromPrStream(TestEnvironment.ImageStream("photo.pdf")))))
            {
                Assert.Equal(1600, image.Width);
            }

            // The image is saved here only after it was made; an Image that GDI+ decoded from a
            // stream needs that stream to stay open for the image's lifetime.
            System.Drawing.Image photo = PdfHelper.CreateImageFromPrStream(TestEnvironment.ImageStream("photo.pdf"));
            using (var saved = new MemoryStream())
            {
                photo.Save(saved, ImageFormat.Png);
                Assert.True(saved.Length > 0);
            }
            Assert.Equal(1200, photo.Height);
        }

        [Fact]
        public void FlatDecodeGivesThePlainBytes()
        {
            string folder = TestEnvironment.NewFolder();
            string plain = Path.Combine(folder, "plain.txt");
            string plainDotNet = Path.Combine(folder, "plainDotNet.txt");
            // Fills the .NET target with 5000 bytes beforehand, so that decoder is tested writing
            // over an existing file.
            File.WriteAllText(plainDotNet, new string('x', 5000));

            PdfHelper.FlatDecode(TestEnvironment.Data("content.zlib"), plain);
            PdfHelper.FlatDecodeDotNet(TestEnvironment.Data("content.zlib"), plainDotNet);

            Assert.Equal(File.ReadAllBytes(TestEnvironment.Data("content.txt")), File.ReadAllBytes(plain));
            // Both decoders must give the same bytes as the reference text file.
            Assert.Equal(File.ReadAllBytes(plain), File.ReadAllBytes(plainDotNet));
        }

        [Fact]
        public void UncompressXRefWritesAPdfWithTheSamePages()
        {
            string dest = Path.Combine(TestEnvironment.NewFolder(), "copy.pdf");
            // 400000 zero bytes are written first; a result under 100000 bytes shows the file was
            // replaced, not written over in place.
            File.WriteAllBytes(dest, new byte[400000]);

            PdfHelper.UncompressXRefFromPdf(TestEnvironment.Data("text.pdf"), dest);

            Assert.Equal(1, PdfReaderImpl.GetPageCount(dest));
            Assert.Contains("Hello compressed world", PdfReaderImpl.ReadPdfFile(dest));
            Assert.True(new FileInfo(dest).Length < 100000);
        }

        [Fact]
        public void ViewerModelPagesStayWithinTheDocument()
        {
            var viewer = new PdfViewerModelView { Path = TestEnvironment.Data("text.pdf") };

            // On a one-page document, going back from page 1 and going forward both leave the page
            // at 1.
            viewer.PreviousPdfPage.Execute(null);
            Assert.Equal(1, viewer.Page);
            viewer.NextPdfPage.Execute(null);
            Assert.Equal(1, viewer.Page);
        }

        [Fact]
        public void SerializedTextComesBackWhole()
        {
            // Serializing and then deserializing non-ASCII text must give the same string.
            Assert.Equal("Grüße", SerializationHelper.Deserialize(typeof(string), SerializationHelper.Serialize("Grüße")));
        }
    }
}
