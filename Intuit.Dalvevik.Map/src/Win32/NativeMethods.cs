/*
 * Reads and writes INI-style text files line by line on trimmed lines, with IsSection and KeyOf
 * doing the parsing for both. A line in brackets is a section header. A line is a key when it has
 * an equals sign after its first character and does not start with a semicolon. Reading scans for
 * the first matching key in a matching section. Writing loads the whole file, edits a list of
 * lines and rewrites the whole file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Intuit.Dalvevik.Map.Win32
{
    /// <summary>
    /// The Win32 profile (INI file) calls, written in managed code so they work where kernel32
    /// is missing. Sections and keys match without regard to case, as in Win32.
    /// </summary>
    public static class NativeMethods
    {
        /// <summary>
        /// Copies the value of key in section (or defaultValue when either is missing) into
        /// returnedString, at most size - 1 characters, and answers the number copied.
        /// </summary>
        public static int GetPrivateProfileString(string section, string key, string defaultValue, StringBuilder returnedString, int size, string filePath)
        {
            string value = defaultValue ?? string.Empty;
            if (File.Exists(filePath))
            {
                string current = null;
                foreach (string raw in File.ReadAllLines(filePath))
                {
                    string line = raw.Trim();
                    string name;
                    if (IsSection(line, out name))
                    {
                        current = name;
                    }
                    else if (current != null && string.Equals(current, section, StringComparison.OrdinalIgnoreCase) && KeyOf(line) != null
                        && string.Equals(KeyOf(line), key, StringComparison.OrdinalIgnoreCase))
                    {
                        // The value is everything after the first equals sign, so "a=b=c" gives
                        // "b=c"; the break makes the first matching line win over later
                        // duplicates.
                        value = line.Substring(line.IndexOf('=') + 1).Trim();
                        break;
                    }
                }
            }
            // A size of zero or less answers 0 and leaves returnedString unchanged.
            if (size <= 0)
            {
                return 0;
            }
            // Keeps room for a terminator as Win32 does: size 5 and value "abcdefg" give "abcd"
            // and answer 4.
            if (value.Length > size - 1)
            {
                value = value.Substring(0, size - 1);
            }
            returnedString.Length = 0;
            returnedString.Append(value);
            return value.Length;
        }

        /// <summary>
        /// Sets key in section to value, adding the section, the key or the file as needed.
        /// </summary>
        public static bool WritePrivateProfileString(string section, string key, string value, string filePath)
        {
            // A missing file starts as no lines; WriteAllLines then creates it.
            List<string> lines = File.Exists(filePath) ? new List<string>(File.ReadAllLines(filePath)) : new List<string>();
            string entry = key + "=" + value;
            int sectionAt = -1;
            int insertAt = -1;
            for (int i = 0; i < lines.Count; i++)
            {
                string line = lines[i].Trim();
                string name;
                if (IsSection(line, out name))
                {
                    // Stops at the next header after the match, so only the first section with
                    // that name is edited.
                    if (sectionAt >= 0)
                    {
                        break;
                    }
                    if (string.Equals(name, section, StringComparison.OrdinalIgnoreCase))
                    {
                        sectionAt = i;
                        insertAt = i + 1;
                    }
                }
                else if (sectionAt >= 0)
                {
                    if (string.Equals(KeyOf(line), key, StringComparison.OrdinalIgnoreCase))
                    {
                        lines[i] = entry;
                        File.WriteAllLines(filePath, lines.ToArray());
                        return true;
                    }
                    if (line.Length > 0)
                    {
                        // Tracks the last non-blank line of the section, so with "[A]", "x=1", "",
                        // "[B]" a new key goes at index 2, before the blank line.
                        insertAt = i + 1;
                    }
                }
            }
            if (sectionAt < 0)
            {
                // With no such section, a header is appended and the entry goes right after it at
                // the end.
                lines.Add("[" + section + "]");
                insertAt = lines.Count;
            }
            lines.Insert(insertAt, entry);
            File.WriteAllLines(filePath, lines.ToArray());
            return true;
        }

        private static bool IsSection(string line, out string name)
        {
            bool isSection = line.StartsWith("[") && line.EndsWith("]");
            name = isSection ? line.Substring(1, line.Length - 2).Trim() : null;
            return isSection;
        }

        private static string KeyOf(string line)
        {
            int equals = line.IndexOf('=');
            return equals > 0 && !line.StartsWith(";") ? line.Substring(0, equals).Trim() : null;
        }
    }
}
