// Stand-in for the framework maker's LanguageFileWriter, a tool that writes the changes of the .lang
// files back into Language.cs. It rewrites source code and is not rebuilt: it changes nothing and
// exits at once, so that the Overview's copy-back button runs on to its Done box.
namespace LanguageFileWriter
{
    public static class Program
    {
        public static void Main()
        {
        }
    }
}
