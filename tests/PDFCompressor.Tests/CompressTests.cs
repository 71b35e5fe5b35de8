/*
 * Checks the PDF compressors against test PDFs: output size and image dimensions, read back with
 * PdfPig. The command that compresses a document beside its source, the per-filter paths of the
 * image recompressor and the scaling step are checked as well. Each test writes into its own new
 * temp folder, so no output from one test is seen by another.
 */
using System.IO;
using System.Linq;
using PDFCompressor.Business;
using PDFCompressor.Business.Output;
using PDFCompressor.BusinessLayer;
using PDFCompressor.ViewModel;
using UglyToad.PdfPig;
using Xunit;

namespace PDFCompressor.Tests
{
    public class CompressTests
    {
        public CompressTests()
        {
            TestEnvironment.Init();
        }

        /// <summary>
        /// Copies a test data file into the given folder so a test can change it without touching
        /// the shared data.
        /// </summary>
        private static FileInfo Copy(string name, string folder)
        {
            string path = Path.Combine(folder, name);
            File.Copy(TestEnvironment.Data(name), path);
            return new FileInfo(path);
        }

        /// <summary>
        /// Single throws unless page 1 holds exactly one image, so a changed image count fails the
        /// test here.
        /// </summary>
        private static UglyToad.PdfPig.Content.IPdfImage OnlyImage(string path)
        {
            using (var document = PdfDocument.Open(path))
            {
                return document.GetPage(1).GetImages().Single();
            }
        }

        [Fact]
        public void CompressJobHalvesThePhotoAtQuality50()
        {
            var input = new FileInfo(TestEnvironment.Data("photo.pdf"));
            // Puts the output in a fresh folder under the name that DifferentFolderOutput
            // generates for the input.
            FileInfo output = new DifferentFolderOutput(TestEnvironment.NewFolder()).GenerateNewFilename(input);

            Assert.True(new ItextSharpStreamCompressor(50).Compress(input, output));

            // FileInfo caches its length, so it must be refreshed after the compressor has written
            // the file.
            output.Refresh();
            Assert.True(output.Length < input.Length);
            using (var document = PdfDocument.Open(output.FullName))
            {
                Assert.Equal(1, document.NumberOfPages);
                var image = document.GetPage(1).GetImages().Single();
                // The input image is 1600 x 1200 (see the next tests); at quality 50 both sides
                // are expected to be halved.
                Assert.Equal(800, image.WidthInSamples);
                Assert.Equal(600, image.HeightInSamples);
            }
        }

        [Fact]
        public void Quality100LeavesTheImagesAsTheyAre()
        {
            var input = new FileInfo(TestEnvironment.Data("photo.pdf"));
            var output = new FileInfo(Path.Combine(TestEnvironment.NewFolder(), "photo.pdf"));

            Assert.True(new ItextSharpStreamCompressor(100).Compress(input, output));

            var image = OnlyImage(output.FullName);
            Assert.Equal(1600, image.WidthInSamples);
            // Raw bytes of the same length as the input's image show that quality 100 did not
            // re-encode the image.
            Assert.Equal(OnlyImage(input.FullName).RawBytes.Length, image.RawBytes.Length);
        }

        [Fact]
        public void CompressWithoutOutputOrOfANonPdfFails()
        {
            string folder = TestEnvironment.NewFolder();
            var notPdf = new FileInfo(Path.Combine(folder, "note.pdf"));
            File.WriteAllText(notPdf.FullName, "no pdf here");

            // Compress with no output file is expected to fail rather than to write anywhere.
            Assert.False(new ItextSharpStreamCompressor(50).Compress(new FileInfo(TestEnvironment.Data("photo.pdf"))));
            // A file with a .pdf name but text content must make Compress return false, not throw.
            Assert.False(new ItextSharpStreamCompressor(50).Compress(notPdf, new FileInfo(Path.Combine(folder, "out.pdf"))));
        }

        [Fact]
        public void CompressingACopyOntoItselfLeavesASmallerPdf()
        {
            FileInfo copy = Copy("photo.pdf", TestEnvironment.NewFolder());
            long before = copy.Length;

            // The generated name in the copy's own folder is expected to be the copy's own path,
            // which is why the copy itself is then checked for shrinking.
            Assert.True(new ItextSharpStreamCompressor(50).Compress(copy, new DifferentFolderOutput(copy.DirectoryName).GenerateNewFilename(copy)));

            copy.Refresh();
            Assert.True(copy.Length < before);
            Assert.Equal(800, OnlyImage(copy.FullName).WidthInSamples);
        }

        [Fact]
        public void ItextSharpCompressorKeepsTheJpegSize()
        {
            var input = new FileInfo(TestEnvironment.Data("photo.pdf"));
            var output = new FileInfo(Path.Combine(TestEnvironment.NewFolder(), "photo.pdf"));

            Assert.True(new ItextSharpCompressor().Compress(input, output));

            var image = OnlyImage(output.FullName);
            Assert.Equal(1600, image.WidthInSamples);
            Assert.Equal(1200, image.HeightInSamples);
            // FF D8 is the JPEG start-of-image marker, so the stream is still JPEG data.
            Assert.Equal(0xFF, image.RawBytes[0]);
            Assert.Equal(0xD8, image.RawBytes[1]);
        }

        [Fact]
        public void DocumentCompressCommandWritesCompressedFileBesideTheSource()
        {
            FileInfo copy = Copy("photo.pdf", TestEnvironment.NewFolder());
            var document = new OpenDocumentModelView { FilePath = copy.FullName };

            // Runs the view model's Compress command the way a UI binding would, with a null
            // parameter.
            document.Compress.Execute(null);

            // The result is expected beside the source, named with a "-compressed" suffix.
            Assert.True(File.Exists(Path.Combine(copy.DirectoryName, "photo-compressed.pdf")));
        }

        [Fact]
        public void EachImageFilterTakesItsPath()
        {
            var compressor = new ImageCompressorDotNet();

            // A Flate-encoded image is expected to become a smaller JPEG, 120 pixels wide.
            compressor.Load(TestEnvironment.ImageStream("flate.pdf"), 50);
            Assert.Equal(System.Drawing.Imaging.ImageFormat.Jpeg, compressor.ImgFormat);
            Assert.True(compressor.IsSmaller);
            using (var image = System.Drawing.Image.FromStream(new MemoryStream(compressor.ByteArray)))
            {
                Assert.Equal(120, image.Width);
            }

            // One compressor object is reused; after Load of a CCITT image the format is not JPEG
            // and the 400-pixel width is kept.
            compressor.Load(TestEnvironment.ImageStream("ccitt.pdf"), 50);
            Assert.NotEqual(System.Drawing.Imaging.ImageFormat.Jpeg, compressor.ImgFormat);
            using (var image = System.Drawing.Image.FromStream(new MemoryStream(compressor.ByteArray)))
            {
                Assert.Equal(400, image.Width);
            }

            // For the raw image, IsSmaller is false and CreateByteArrayFromPrStream returns null.
            compressor.Load(TestEnvironment.ImageStream("raw.pdf"), 50);
            Assert.False(compressor.IsSmaller);
            Assert.Null(PdfHelper.CreateByteArrayFromPrStream(TestEnvironment.ImageStream("raw.pdf")));
        }

        [Fact]
        public void ScalingKeepsAPortraitImageUpright()
        {
            // A 30 x 60 bitmap is taller than wide; scaling to 15 x 30 must keep width and height
            // in that order, not swapped.
            var portrait = new System.Drawing.Bitmap(30, 60);
            portrait.SetResolution(96, 96);
            using (var scaled = new ImageCompressorDotNet().resizeImage(portrait, 15, 30))
            {
                Assert.Equal(15, scaled.Width);
                Assert.Equal(30, scaled.Height);
            }
        }
    }
}
