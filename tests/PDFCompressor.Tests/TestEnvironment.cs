using System;
using System.IO;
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
