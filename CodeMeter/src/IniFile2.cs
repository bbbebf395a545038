/*
 * Parses INI-style text held in memory. SetContent keeps the raw text and, for the INI format,
 * splits it into trimmed lines that every lookup scans from the top. SelectSection sets the
 * current section, and the lookups read only the lines between that section's "[name]" header and
 * the next header. AddEntry and SetLines only append to the raw content that GetContent returns,
 * not to the split lines, so reads see that text only after it is passed to SetContent again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Resources;
using System.Text;
using CodeMeter.Managing.RemoteActivation;

namespace CodeMeter;

internal class IniFile2 : ConfigStore
{
    public IniFile2()
    {
        this.sections = new List<string>();
        this.sectionIndex = new SortedList();
        this.content = "";
        this.lines = new string[0];
    }

    /// <summary>
    /// The raw text is stored whatever the format. Any other format leaves the line array empty, so
    /// every section and key lookup then finds nothing.
    /// </summary>
    public override void SetContent(string text, uint format)
    {
        this.content = text;
        if (FileFormat.Ini != format)
        {
            this.lines = new string[0];
            return;
        }
        // Trimming each line also strips a trailing '\r' and indentation, so headers and keys can
        // later be compared exactly.
        this.lines = text.Split('\n');
        for (int i = 0; i < this.lines.Length; i++)
        {
            this.lines[i] = this.lines[i].Trim();
        }
    }

    public override string GetContent()
    {
        return this.content;
    }

    /// <summary>
    /// Matches only a line equal to the bracketed name, so "[ main ]" does not match section
    /// "main".
    /// </summary>
    public override bool SectionExists()
    {
        string header = "[" + this.currentSection + "]";
        foreach (string line in this.lines)
        {
            if (line.Length > 2 && line == header)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Each value becomes one line, e.g. "a=1" and "b=2" give "a=1\nb=2\n", appended under a header
    /// for the current section.
    /// </summary>
    public override void SetLines(IEnumerable<string> values)
    {
        StringBuilder stringBuilder = new StringBuilder();
        foreach (string value in values)
        {
            stringBuilder.Append(value);
            stringBuilder.Append('\n');
        }
        this.AppendSection(stringBuilder.ToString(), '\0');
    }

    /// <summary>
    /// A header is any line of three or more characters that starts with '[' and ends with ']'. A
    /// header written twice is listed twice.
    /// </summary>
    public override void GetSections(out List<string> result)
    {
        result = new List<string>();
        foreach (string line in this.lines)
        {
            if (line.Length > 2 && line[0] == '[' && line[line.Length - 1] == ']')
            {
                result.Add(line.Substring(1, line.Length - 2));
            }
        }
    }

    /// <summary>
    /// Only the first block whose header matches is read, because the scan stops at the next
    /// header.
    /// </summary>
    public override void GetKeys(out List<string> result)
    {
        result = new List<string>();
        bool sectionFound = false;
        foreach (string line in this.lines)
        {
            if (line.Length < 2)
            {
                continue;
            }
            if (!sectionFound)
            {
                string header = "[" + this.currentSection + "]";
                if (line.Length > 2 && line == header)
                {
                    sectionFound = true;
                }
                continue;
            }
            if (line.Length > 2 && line[0] == '[' && line[line.Length - 1] == ']')
            {
                return;
            }
            // The key is the trimmed text before the first '='. Lines without '=' are skipped.
            int pos = line.IndexOf('=');
            if (pos < 0)
            {
                continue;
            }
            result.Add(line.Substring(0, pos).Trim());
        }
    }

    public override void WriteUInt(string key, uint value)
    {
        this.WriteString(key, value.ToString());
    }

    /// <summary>
    /// Appends a new line only; an existing line for the same key stays in place.
    /// </summary>
    public override void AddEntry(string key, string value)
    {
        this.content = this.content + key + "=" + value + "\n";
    }

    public override bool Save()
    {
        return true;
    }

    /// <summary>
    /// Any conversion failure, such as "abc" or "4294967296", which overflows uint, yields 0, the
    /// same as a stored zero.
    /// </summary>
    public override uint GetUInt(string key)
    {
        uint result;
        try
        {
            result = Convert.ToUInt32(this.ReadString(key));
        }
        catch (Exception)
        {
            result = 0;
        }
        return result;
    }

    /// <summary>
    /// The default is passed to ReadString as text and is also returned when conversion throws,
    /// e.g. "-1" with default 5 gives 5.
    /// </summary>
    public override uint GetUInt(string key, uint defaultValue)
    {
        uint result;
        try
        {
            result = Convert.ToUInt32(this.ReadString(key, defaultValue.ToString()));
        }
        catch (Exception)
        {
            result = defaultValue;
        }
        return result;
    }

    public override string GetString(string key)
    {
        return this.ReadString(key, "");
    }

    /// <summary>
    /// Returns the first exact, case-sensitive match inside the current section. It returns
    /// defaultValue when the section is absent or when the next header comes first.
    /// </summary>
    public override string GetString(string key, string defaultValue)
    {
        bool sectionFound = false;
        foreach (string line in this.lines)
        {
            if (!sectionFound)
            {
                string header = "[" + this.currentSection + "]";
                if (line.Length > 2 && line == header)
                {
                    sectionFound = true;
                }
                continue;
            }
            if (line.Length > 2 && line[0] == '[' && line[line.Length - 1] == ']')
            {
                return defaultValue;
            }
            int pos = line.IndexOf('=');
            if (pos < 0)
            {
                continue;
            }
            string name = line.Substring(0, pos).Trim();
            if (key != name)
            {
                continue;
            }
            if (line.Length <= pos)
            {
                return "";
            }
            // Only the first '=' splits the line, so "name = a=b" returns "a=b".
            return line.Substring(pos + 1).Trim();
        }
        return defaultValue;
    }

    /// <summary>
    /// Decodes hex two characters per byte, e.g. "0AFF" gives two bytes.
    /// </summary>
    public override byte[] GetBytes(string key, uint format)
    {
        string text = this.ReadString(key);
        byte[] bytes = new byte[text.Length / 2];
        for (int i = 0; i < text.Length; i += 2)
        {
            // With an odd length, the lone last character sees i + 1 == Length and gets -1, so
            // "0A1" throws rather than dropping its last digit.
            int value = i + 1 < text.Length ? base.ParseHexByte(text.Substring(i, 2)) : -1;
            if (value < 0)
            {
                ResourceManager resources = ResourceLoader.GetResourceManager();
                AlraroErrorCodes code = AlraroErrorCodes._ProfileBadData;
                throw new Exception(string.Format(resources.GetString(code.ToString(), CultureProvider.GetCulture()), key, text));
            }
            bytes[i / 2] = (byte)value;
        }
        return bytes;
    }

    /// <summary>
    /// Call this before the lookups and AppendSection, which all use currentSection. An empty name
    /// selects DefaultSection.
    /// </summary>
    public override void SelectSection(string name)
    {
        this.currentSection = name.Length == 0 ? IniFile2.DefaultSection : name;
        if (!this.sectionIndex.ContainsKey(this.currentSection))
        {
            this.sections.Add(this.currentSection);
        }
    }

    /// <summary>
    /// Joins the section's lines with nothing between them, e.g. "a=1" and "b=2" become "a=1b=2".
    /// It returns "" when the section is missing.
    /// </summary>
    public override string ReadSection(char separator)
    {
        string text = "";
        bool sectionFound = false;
        foreach (string line in this.lines)
        {
            if (!sectionFound)
            {
                string header = "[" + this.currentSection + "]";
                if (line.Length > 2 && line == header)
                {
                    sectionFound = true;
                }
                continue;
            }
            if (line.Length > 2 && line[0] == '[' && line[line.Length - 1] == ']')
            {
                return text;
            }
            text += line;
        }
        return text;
    }

    /// <summary>
    /// Uses the same scan as GetString, so a key with an empty value still counts.
    /// </summary>
    public override bool HasKey(string key)
    {
        bool sectionFound = false;
        foreach (string line in this.lines)
        {
            if (!sectionFound)
            {
                string header = "[" + this.currentSection + "]";
                if (line.Length > 2 && line == header)
                {
                    sectionFound = true;
                }
                continue;
            }
            if (line.Length > 2 && line[0] == '[' && line[line.Length - 1] == ']')
            {
                return false;
            }
            int pos = line.IndexOf('=');
            if (pos < 0)
            {
                continue;
            }
            if (key == line.Substring(0, pos).Trim())
            {
                return true;
            }
        }
        return false;
    }

    private void AppendSection(string text, char unused)
    {
        this.content = this.content + "[" + this.currentSection + "]\n" + text;
    }
}
