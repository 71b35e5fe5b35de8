/*
 * Names the output beside the input with "-compressed" before the extension, so C:\docs\a.pdf
 * becomes C:\docs\a-compressed.pdf.
 */
using System.IO;

namespace PDFCompressor.Business.Output
{
    public class OutputFilename : IFileName
    {
        public FileInfo GenerateNewFilename(FileInfo oldFile)
        {
            return new FileInfo(oldFile.DirectoryName + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(oldFile.Name) + "-compressed" +  Path.GetExtension(oldFile.Name));
        }
    }
}
