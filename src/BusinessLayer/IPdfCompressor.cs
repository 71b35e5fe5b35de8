/*
 * Declares a single Compress call that takes an input file and an optional output file (null by
 * default) and returns a bool.
 */
using System.IO;

namespace PDFCompressor.BusinessLayer
{
    public interface IPdfCompressor
    {
        bool Compress(FileInfo inputFile, FileInfo outputFile = null);
    }
}
