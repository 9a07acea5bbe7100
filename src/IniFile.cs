/*
 * Reads and writes key=value lines of an INI file, loading the whole file into a list on every
 * call and, for Write, saving every line back. Find walks the lines once, tracking which section
 * it is in, and both Read and Write rely on its two results. Section and key names match
 * case-insensitively, and a missing file reads as empty until Write creates it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace VehicleSearch
{
	public class IniFile
	{
		private string path;
		public IniFile(string path)
		{
			this.path = path;
		}
		public string Read(string key, string section)
		{
			List<string> lines = Lines();
			int sectionEnd;
			int index = Find(lines, key, section, out sectionEnd);
			// The value is everything after the first '=', trimmed, so "Items= A, B " gives "A,
			// B".
			return index < 0 ? "" : lines[index].Substring(lines[index].IndexOf('=') + 1).Trim();
		}
		public void Write(string key, string value, string section)
		{
			List<string> lines = Lines();
			int sectionEnd;
			int index = Find(lines, key, section, out sectionEnd);
			if (index >= 0)
			{
				// The replaced line is rebuilt as key=value, so any spacing around '=' is lost.
				lines[index] = key + "=" + value;
			}
			else if (sectionEnd >= 0)
			{
				// Inserting at sectionEnd puts the new key right after the section's last
				// non-blank line, ahead of any blank lines that follow it.
				lines.Insert(sectionEnd, key + "=" + value);
			}
			else
			{
				// A missing section is appended at the end of the file, with the key beneath it.
				lines.Add("[" + section + "]");
				lines.Add(key + "=" + value);
			}
			File.WriteAllLines(path, lines);
		}
		private List<string> Lines()
		{
			return File.Exists(path) ? File.ReadAllLines(path).ToList() : new List<string>();
		}
		// Gives the index of the key's line in the section, or -1, and the index after the section's last line,
		// or -1 where the section is missing.
		private static int Find(List<string> lines, string key, string section, out int sectionEnd)
		{
			sectionEnd = -1;
			bool inSection = false;
			for (int i = 0; i < lines.Count; i++)
			{
				string line = lines[i].Trim();
				if (line.StartsWith("["))
				{
					// Every header line resets inSection, so a key under a later section is never
					// matched.
					inSection = line.Equals("[" + section + "]", StringComparison.OrdinalIgnoreCase);
					if (inSection)
					{
						sectionEnd = i + 1;
					}
				}
				else if (inSection && line.Length > 0)
				{
					// Blank lines do not move sectionEnd, so inserts land before trailing blank
					// lines.
					sectionEnd = i + 1;
					if (line.Split('=')[0].Trim().Equals(key, StringComparison.OrdinalIgnoreCase))
					{
						// Only the first matching line is returned; later duplicates are neither
						// read nor rewritten.
						return i;
					}
				}
			}
			return -1;
		}
	}
}
