/*
 * Loads an INI-style file into an in-memory list of sections, each an ordered list of key/value
 * pairs, lets callers set values, and writes the whole list back out. The constructor and
 * WriteValue both go through GetSection. GetSection finds a section by its name, ignoring case, or
 * appends a new empty one, so sections keep the order they were first seen in. Nothing reaches
 * disk until Flush, which rebuilds the file from the list. Comments, blank lines and key lines
 * before the first header are therefore not written back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Intuit.Tax.Installers.Setup
{
    /// <summary>
    /// An INI file: the entries already in it are kept, WriteValue sets or adds one, Flush writes the file.
    /// </summary>
    public class IniFile
    {
        private string m_fileName;
        /// <summary>
        /// Lists rather than dictionaries keep the order of sections and keys for Flush; every
        /// lookup is a linear scan.
        /// </summary>
        private List<KeyValuePair<string, List<KeyValuePair<string, string>>>> m_sections =
            new List<KeyValuePair<string, List<KeyValuePair<string, string>>>>();

        public IniFile(string fileName)
        {
            m_fileName = fileName;
            // A missing file gives no sections; Flush later creates the file at m_fileName.
            if (!File.Exists(fileName))
            {
                return;
            }
            // Stays null until the first header, so key lines above any [section] are dropped.
            List<KeyValuePair<string, string>> section = null;
            foreach (string rawLine in File.ReadAllLines(fileName))
            {
                string line = rawLine.Trim();
                // For "[ Main ]" the name is "Main" after trimming. A repeated header reuses the
                // existing section, so its keys are appended to the earlier ones.
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    section = GetSection(line.Substring(1, line.Length - 2).Trim());
                }
                else if (section != null && line.Length > 0 && !line.StartsWith(";") && line.Contains("="))
                {
                    // Splits at the first '=', so "a=b=c" gives key "a" and value "b=c". Duplicate
                    // keys are all kept as separate entries.
                    int index = line.IndexOf('=');
                    section.Add(new KeyValuePair<string, string>(line.Substring(0, index).Trim(), line.Substring(index + 1).Trim()));
                }
            }
        }

        /// <summary>
        /// An unknown name is appended at the end, and its new empty list is returned so callers
        /// can add to it directly.
        /// </summary>
        private List<KeyValuePair<string, string>> GetSection(string name)
        {
            foreach (var section in m_sections)
            {
                if (string.Equals(section.Key, name, StringComparison.OrdinalIgnoreCase))
                {
                    return section.Value;
                }
            }
            var entries = new List<KeyValuePair<string, string>>();
            m_sections.Add(new KeyValuePair<string, List<KeyValuePair<string, string>>>(name, entries));
            return entries;
        }

        public void WriteValue(string section, string key, string value)
        {
            List<KeyValuePair<string, string>> entries = GetSection(section);
            // Replaces the first entry whose key matches, ignoring case, and keeps its position;
            // the stored key takes the casing passed here.
            int index = entries.FindIndex(e => string.Equals(e.Key, key, StringComparison.OrdinalIgnoreCase));
            // A null value is stored as an empty string.
            var entry = new KeyValuePair<string, string>(key, value ?? "");
            if (index < 0)
            {
                entries.Add(entry);
            }
            else
            {
                entries[index] = entry;
            }
        }

        public void Flush()
        {
            StringBuilder sb = new StringBuilder();
            foreach (var section in m_sections)
            {
                // Each section is written as its header, then key=value lines, then a blank line,
                // all with CRLF endings; a section with no entries still gets its header.
                sb.AppendFormat("[{0}]\r\n", section.Key);
                foreach (var entry in section.Value)
                {
                    sb.AppendFormat("{0}={1}\r\n", entry.Key, entry.Value);
                }
                sb.Append("\r\n");
            }
            // Replaces the whole file with the rebuilt text.
            File.WriteAllText(m_fileName, sb.ToString());
        }
    }
}
