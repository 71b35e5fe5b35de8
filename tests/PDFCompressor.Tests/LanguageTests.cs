/*
 * Checks language switching and the language file writer. The constructor selects the "default"
 * language again before each test, as G.Language is static and a test that chooses German would
 * otherwise change the tests that run after it.
 */
using System.IO;
using System.Linq;
using AbFlexTrans;
using AbSettings;
using PDFCompressor.ViewModel;
using Xunit;

namespace PDFCompressor.Tests
{
    public class LanguageTests
    {
        public LanguageTests()
        {
            TestEnvironment.Init();
            G.Language = G.GetLanguages().Single(l => l.LanguageId == "default");
        }

        [Fact]
        public void GermanLanguageGivesGermanTextsAndShop()
        {
            // Selects the language whose culture name is "de"; Single throws if there is not
            // exactly one.
            G.Language = G.GetLanguages().Single(l => l.LanguageCultureName == "de");

            var language = new Language();

            Assert.Equal("Die PDF hat das falsche Format.", language.PdfWrongFormat);
            Assert.True(language.IsGerman());
            Assert.Equal(C.S.BuyLink_de, language.GetBuyLink());
        }

        [Fact]
        public void WriteLanguageFilesFillsTheFilesFromTheAttributes()
        {
            string root = TestEnvironment.NewFolder();
            // The files are written two levels above the current directory, so the test works in
            // root\bin\Debug and reads the results from root.
            string work = Path.Combine(root, "bin", "Debug");
            Directory.CreateDirectory(Path.Combine(work, "lang"));
            // Copies the existing default and German files from the app's lang folder, as the
            // writer works from them.
            File.Copy(Path.Combine(G.GetAppDirectory(), "lang", "default.lang"), work + @"\lang\default.lang");
            File.Copy(Path.Combine(G.GetAppDirectory(), "lang", "de.lang"), work + @"\lang\de.lang");
            string current = Directory.GetCurrentDirectory();
            try
            {
                // The current directory is process-wide, so the finally block restores it even if
                // the writer throws.
                Directory.SetCurrentDirectory(work);
                new Language().WriteLanguageFiles(true);
            }
            finally
            {
                Directory.SetCurrentDirectory(current);
            }

            LanguageInfo english = AbFlexTrans.AbFlexTrans.LoadFromFile(Path.Combine(root, "default.lang"));
            LanguageInfo german = AbFlexTrans.AbFlexTrans.LoadFromFile(Path.Combine(root, "de.lang"));
            Assert.Equal("The PDF is in a wrong format.", english.GetEntry("PdfWrongFormat"));
            Assert.Equal("Die PDF hat das falsche Format.", german.GetEntry("PdfWrongFormat"));
            Assert.Equal("de", german.LanguageCultureName);
            // Entries from the AbFlexTrans library itself are written too, not only those of this
            // app.
            Assert.Equal("by", english.GetEntry("AbCore.AbFlexTrans.By"));
        }

        [Fact]
        public void TranslatorNamesTheMakerATranslatorOrNobody()
        {
            // One particular name, given in capitals, yields "(by ...)" in normal case; any other
            // name yields "(thanks to ...)", and a missing translator yields the anonymous text.
            Assert.Equal("(by Obrotia)", new LanguageViewModel(new LanguageInfo { Translator = "OBROTIA" }).Translator);
            Assert.Equal("(thanks to Maria)", new LanguageViewModel(new LanguageInfo { Translator = "Maria" }).Translator);
            Assert.Equal("(thanks to an anonymous translator)", new LanguageViewModel(new LanguageInfo()).Translator);
        }
    }
}
