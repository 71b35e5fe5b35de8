// Stand-in for the framework maker's translation editor AbFlexTransEditor, another program that
// can't be had here: it opens the .lang file it is given in the system's text editor, so that its
// entries can be translated, and does nothing more.
using System;
using System.Diagnostics;
using System.IO;

namespace AbFlexTransEditor
{
    public static class Program
    {
        /// <summary>
        /// Takes "default" (the lang\default.lang beside this program) or
        /// filepath="..." appName="..." showinstructions=true, of which only the file is used.
        /// </summary>
        public static void Main(string[] args)
        {
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "lang", "default.lang");
            foreach (string arg in args)
            {
                if (arg.StartsWith("filepath=", StringComparison.OrdinalIgnoreCase))
                    file = arg.Substring("filepath=".Length).Trim('"');
            }
            string editor = Environment.OSVersion.Platform == PlatformID.Win32NT ? "notepad.exe" : "xdg-open";
            Process.Start(editor, "\"" + file + "\"");
        }
    }
}
