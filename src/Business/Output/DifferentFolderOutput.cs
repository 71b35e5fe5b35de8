using System.IO;

namespace PDFCompressor.Business.Output
{
    /// <summary>
    /// Generates an output file with a new path.
    /// </summary>
    public class DifferentFolderOutput : IFileName
    {
        private string _folder;

        // Construct with the new folder path
        public DifferentFolderOutput(string folder)
        {
            _folder = folder;
        }

        public FileInfo GenerateNewFilename(FileInfo oldFile)
        {
            // Keeps the original file name, so if the target folder is the source folder the
            // original is overwritten.
            return new FileInfo(_folder + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(oldFile.Name) + Path.GetExtension(oldFile.Name));
        }
    }
}
