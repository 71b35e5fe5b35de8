using System.IO;

namespace PDFCompressor.Business.Output
{
    /// <summary>
    /// Names the output file for an input file.
    /// </summary>
    public interface IFileName
    {
        FileInfo GenerateNewFilename(FileInfo oldFile);
    }
}
