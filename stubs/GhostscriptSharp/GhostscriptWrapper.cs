// Stand-in for the GhostscriptSharp wrapper, which can't be had here: it renders a page by running
// the gs command (Ghostscript) instead of calling its library.
using System.Diagnostics;
using System.IO;

namespace GhostscriptSharp
{
    public static class GhostscriptWrapper
    {
        /// <summary>
        /// A PNG of the page at that size, deleted when the stream closes; an empty stream when gs
        /// fails or is missing.
        /// </summary>
        public static Stream GetStreamFromPdf(string path, int page, int width, int height)
        {
            string png = Path.GetTempFileName();
            try
            {
                var start = new ProcessStartInfo("gs", string.Format(
                    "-q -dSAFER -dBATCH -dNOPAUSE -sDEVICE=png16m -dFirstPage={0} -dLastPage={0} -g{1}x{2} -dPDFFitPage -sOutputFile=\"{3}\" \"{4}\"",
                    page, width, height, png, path)) { UseShellExecute = false, CreateNoWindow = true };
                using (var gs = Process.Start(start))
                {
                    gs.WaitForExit();
                    if (gs.ExitCode == 0 && new FileInfo(png).Length > 0)
                        return new FileStream(png, FileMode.Open, FileAccess.Read, FileShare.Read, 4096, FileOptions.DeleteOnClose);
                }
            }
            catch (System.ComponentModel.Win32Exception)
            {
            }
            File.Delete(png);
            return new MemoryStream();
        }
    }
}
