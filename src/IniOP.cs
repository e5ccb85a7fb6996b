/*
 * Reads and writes single key=value entries in a UTF-8 INI file. It scans the file line by line
 * and tracks the current [section]. Section and key names are trimmed and then compared exactly,
 * case-sensitive.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace DTUTool
{
    /// <summary>
    /// INI 文件读写。文件、节或键不存在时读到 ""
    /// </summary>
    public static class IniOP
    {
        /// <summary>
        /// Returns the trimmed value of the first matching key. Lines before any section header
        /// never match. For example, under [Server], the line " api = abc " yields "abc".
        /// </summary>
        public static string staticReadValue(string section, string key, string path)
        {
            if (!File.Exists(path))
            {
                return "";
            }
            string current = null;
            foreach (string raw in File.ReadAllLines(path, Encoding.UTF8))
            {
                string line = raw.Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    current = line.Substring(1, line.Length - 2).Trim();
                }
                else if (current == section && line.Contains("=") && line.Substring(0, line.IndexOf('=')).Trim() == key)
                {
                    return line.Substring(line.IndexOf('=') + 1).Trim();
                }
            }
            return "";
        }

        public static void staticWriteValue(string section, string key, string path, string value)
        {
            List<string> lines = File.Exists(path) ? new List<string>(File.ReadAllLines(path, Encoding.UTF8)) : new List<string>();
            string current = null;
            int sectionEnd = -1;
            for (int i = 0; i < lines.Count; i++)
            {
                string line = lines[i].Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    current = line.Substring(1, line.Length - 2).Trim();
                }
                else if (current == section && line.Contains("=") && line.Substring(0, line.IndexOf('=')).Trim() == key)
                {
                    // An existing entry is rewritten as key=value, which drops its original
                    // spacing, and the first match ends the write.
                    lines[i] = key + "=" + value;
                    File.WriteAllLines(path, lines.ToArray(), Encoding.UTF8);
                    return;
                }
                if (current == section)
                {
                    // Points just past the latest line seen inside the section, blank lines
                    // included, so a new key goes after the section's last line. For example, with
                    // [A], x=1, [B], sectionEnd ends at 2 and y is inserted before [B].
                    sectionEnd = i + 1;
                }
            }
            if (sectionEnd < 0)
            {
                lines.Add("[" + section + "]");
                sectionEnd = lines.Count;
            }
            lines.Insert(sectionEnd, key + "=" + value);
            File.WriteAllLines(path, lines.ToArray(), Encoding.UTF8);
        }
    }
}
