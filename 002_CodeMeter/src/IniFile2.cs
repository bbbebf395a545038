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

    public override void SetContent(string text, uint format)
    {
        this.content = text;
        if (FileFormat.Ini != format)
        {
            this.lines = new string[0];
            return;
        }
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

    public override bool SectionExists()
    {
        string header = "[" + this.currentSection + "]";
        string[] array = this.lines;
        for (int i = 0; i < array.Length; i++)
        {
            string line = array[i];
            if (line.Length > 2 && line == header)
            {
                return true;
            }
        }
        return false;
    }

    public override void SetLines(IEnumerable<string> values)
    {
        StringBuilder stringBuilder = new StringBuilder();
        foreach (string current in values)
        {
            stringBuilder.Append(current);
            stringBuilder.Append('\n');
        }
        this.AppendSection(stringBuilder.ToString(), '\0');
    }

    public override void GetSections(out List<string> result)
    {
        result = new List<string>();
        string[] array = this.lines;
        for (int i = 0; i < array.Length; i++)
        {
            string text = array[i];
            if (text.Length > 2 && text[0] == '[' && text[text.Length - 1] == ']')
            {
                result.Add(text.Substring(1, text.Length - 2));
            }
        }
    }

    public override void GetKeys(out List<string> result)
    {
        result = new List<string>();
        bool flag = false;
        string[] array = this.lines;
        for (int i = 0; i < array.Length; i++)
        {
            string text = array[i];
            if (text.Length < 2)
            {
                continue;
            }
            if (!flag)
            {
                string str = "[" + this.currentSection + "]";
                if (text.Length > 2 && text == str)
                {
                    flag = true;
                }
                continue;
            }
            if (text.Length > 2 && text[0] == '[' && text[text.Length - 1] == ']')
            {
                return;
            }
            int num3 = text.IndexOf('=');
            if (num3 < 0)
            {
                continue;
            }
            string text2 = text.Substring(0, num3);
            result.Add(text2.Trim());
        }
    }

    public override void WriteUInt(string key, uint value)
    {
        this.WriteString(key, value.ToString());
    }

    public override void AddEntry(string key, string value)
    {
        this.content = this.content + key + "=" + value + "\n";
    }

    public override bool Save()
    {
        return true;
    }

    public override uint GetUInt(string key)
    {
        uint result;
        try
        {
            result = Convert.ToUInt32(this.ReadString(key));
        }
        catch (Exception)
        {
            result = 0u;
        }
        return result;
    }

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

    public override string GetString(string key, string defaultValue)
    {
        bool flag = false;
        string[] array = this.lines;
        for (int i = 0; i < array.Length; i++)
        {
            string text = array[i];
            if (!flag)
            {
                string text2 = "[" + this.currentSection + "]";
                if (text.Length > 2 && text == text2)
                {
                    flag = true;
                }
                continue;
            }
            if (text.Length > 2 && text[0] == '[' && text[text.Length - 1] == ']')
            {
                return defaultValue;
            }
            int num = text.IndexOf('=');
            if (num < 0)
            {
                continue;
            }
            string text3 = text.Substring(0, num);
            text3 = text3.Trim();
            if (key != text3)
            {
                continue;
            }
            if (text.Length <= num)
            {
                return "";
            }
            return text.Substring(num + 1).Trim();
        }
        return defaultValue;
    }

    public override byte[] GetBytes(string key, uint format)
    {
        string text = this.ReadString(key);
        byte[] array = new byte[text.Length / 2];
        for (int i = 0; i < text.Length; i += 2)
        {
            int value = i + 1 < text.Length ? base.ParseHexByte(text.Substring(i, 2)) : -1;
            if (value < 0)
            {
                ResourceManager resources = ResourceLoader.GetResourceManager();
                AlraroErrorCodes code = AlraroErrorCodes._ProfileBadData;
                throw new Exception(string.Format(resources.GetString(code.ToString(), CultureProvider.GetCulture()), key, text));
            }
            array[i / 2] = (byte)value;
        }
        return array;
    }

    public override void SelectSection(string name)
    {
        this.currentSection = name.Length == 0 ? IniFile2.DefaultSection : name;
        if (!this.sectionIndex.ContainsKey(this.currentSection))
        {
            this.sections.Add(this.currentSection);
        }
    }

    public override string ReadSection(char separator)
    {
        string text = "";
        bool flag = false;
        string[] array = this.lines;
        for (int i = 0; i < array.Length; i++)
        {
            string text2 = array[i];
            if (!flag)
            {
                string header = "[" + this.currentSection + "]";
                if (text2.Length > 2 && text2 == header)
                {
                    flag = true;
                }
                continue;
            }
            if (text2.Length > 2 && text2[0] == '[' && text2[text2.Length - 1] == ']')
            {
                return text;
            }
            text += text2;
        }
        return text;
    }

    public override bool HasKey(string key)
    {
        bool flag = false;
        string[] array = this.lines;
        for (int i = 0; i < array.Length; i++)
        {
            string text = array[i];
            if (!flag)
            {
                string text2 = "[" + this.currentSection + "]";
                if (text.Length > 2 && text == text2)
                {
                    flag = true;
                }
                continue;
            }
            if (text.Length > 2 && text[0] == '[' && text[text.Length - 1] == ']')
            {
                return false;
            }
            int num = text.IndexOf('=');
            if (num < 0)
            {
                continue;
            }
            string text3 = text.Substring(0, num).Trim();
            if (key == text3)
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
