// Replacement for the framework assembly AbFlexTrans, which can't be had here: a language and its
// .lang file, kept as plain text: "@Name=", "@Culture=" and "@Translator=" lines, then key=value
// lines (a line break in a value is written \n, a backslash \\).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace AbFlexTrans
{
    public class LanguageInfo
    {
        public string LanguageId { get; set; }
        public string LanguageName { get; set; }
        /// <summary>"en", "de".</summary>
        public string LanguageCultureName { get; set; }
        public string Translator { get; set; }
        public Dictionary<string, string> Entries { get; } = new Dictionary<string, string>();

        /// <summary>The entry formatted with the args; empty when missing.</summary>
        public string GetEntry(string key, params object[] args)
        {
            string value;
            if (!Entries.TryGetValue(key, out value))
                return string.Empty;
            return args.Length == 0 ? value : string.Format(CultureInfo.CurrentCulture, value, args);
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class GermanAttribute : Attribute
    {
        public GermanAttribute(string value)
        {
            Value = value;
        }

        public string Value { get; private set; }
    }

    public static class AbFlexTrans
    {
        public static LanguageInfo LoadFromFile(string path)
        {
            var info = new LanguageInfo { LanguageId = Path.GetFileNameWithoutExtension(path) };
            foreach (string line in File.ReadAllLines(path, Encoding.UTF8).Where(l => l.Contains("=")))
            {
                int split = line.IndexOf('=');
                string key = line.Substring(0, split);
                string value = Unescape(line.Substring(split + 1));
                if (key == "@Name")
                    info.LanguageName = value;
                else if (key == "@Culture")
                    info.LanguageCultureName = value;
                else if (key == "@Translator")
                    info.Translator = value;
                else
                    info.Entries[key] = value;
            }
            return info;
        }

        public static void WriteToFile(LanguageInfo info, string path)
        {
            var lines = new List<string> { "@Name=" + Escape(info.LanguageName), "@Culture=" + Escape(info.LanguageCultureName) };
            if (info.Translator != null)
                lines.Add("@Translator=" + Escape(info.Translator));
            lines.AddRange(info.Entries.Select(e => e.Key + "=" + Escape(e.Value)));
            File.WriteAllLines(path, lines, new UTF8Encoding(false));
        }

        private static string Escape(string value)
        {
            return (value ?? string.Empty).Replace("\\", "\\\\").Replace("\r", "\\r").Replace("\n", "\\n");
        }

        private static string Unescape(string value)
        {
            var result = new StringBuilder();
            for (int i = 0; i < value.Length; i++)
            {
                if (value[i] == '\\' && i + 1 < value.Length)
                {
                    char next = value[++i];
                    result.Append(next == 'n' ? '\n' : next == 'r' ? '\r' : next);
                }
                else
                    result.Append(value[i]);
            }
            return result.ToString();
        }
    }
}
