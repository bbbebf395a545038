/*
 * Implements ConfigStore over an IniFile object. Open must run first because it creates that
 * object. SetSection chooses the current section that every read, write and key query then uses,
 * and an empty name maps to "General". Numbers are stored as decimal text and byte arrays as hex
 * digit pairs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Resources;
using CodeMeter.Managing.RemoteActivation;

namespace CodeMeter
{
    class IniFileStore : ConfigStore
    {
        #region Constructors
        public IniFileStore()
        {
            sectionNames = new List<string>();
            sectionIndex = new SortedList();
        }
        #endregion

        #region Methods
        public override void Open(string fileName)
        {
            base.Open(fileName);
            // The IniFile is built from the directory and the bare file name taken from the full
            // path.
            iniFile = new IniFile(System.IO.Path.GetDirectoryName(fileName), System.IO.Path.GetFileName(fileName));
        }

        public override bool SectionExists()
        {
            return (true == iniFile.SectionExists(sectionName));
        }

        public override void ImportEntries(IEnumerable<string> lines)
        {
            List<KeyValuePair<string, string>> entries;
            entries = new List<KeyValuePair<string, string>>();
            foreach (string line in lines)
            {
                string[] parts;
                // Splits on the first '=' only, so "a = b=c" gives key "a" and value "b=c". Lines
                // without '=' are skipped.
                parts = line.Split(new[] { '=' }, 2);
                if (parts.Length < 2)
                {
                    continue;
                }
                entries.Add(new KeyValuePair<string, string>(parts[0].Trim(), parts[1].Trim()));
            }
            // All parsed entries are written to the current section in one call.
            iniFile.WriteSection(sectionName, entries);
        }

        public override void GetSections(out List<string> sections)
        {
            sections = new List<string>(iniFile.GetSectionNames());
        }

        public override void GetKeys(out List<string> keys)
        {
            keys = new List<string>(iniFile.GetKeyNames(sectionName));
        }

        public override void WriteNumber(string key, uint value)
        {
            WriteString(key, value.ToString());
        }
        public override void WriteString(string key, string value)
        {
            iniFile.WriteValue(sectionName, key, value);
        }

        public override bool Load()
        {
            // Reloads only when keyNames is non-empty, and returns true in either case.
            if (keyNames.Length > 0)
            {
                iniFile.Reload();
            }
            return true;
        }

        public override uint ReadNumber(string key)
        {
            uint res;
            try
            {
                // A missing key reads as "", and the conversion of that, like that of non-numeric
                // or out-of-range text, falls back to 0.
                res = Convert.ToUInt32(ReadString(key));
            }
            catch (Exception)
            {
                res = 0;
            }
            return res;
        }
        public override uint ReadNumber(string key, uint defaultValue)
        {
            uint res;
            try
            {
                // The default is passed as text, so an absent key parses back to defaultValue.
                res = Convert.ToUInt32(ReadString(key, defaultValue.ToString()));
            }
            catch (Exception)
            {
                res = defaultValue;
            }
            return res;
        }
        public override string ReadString(string key)
        {
            return ReadString(key, "");
        }
        public override string ReadString(string key, string defaultValue)
        {
            return iniFile.ReadValue(sectionName, key, defaultValue);
        }

        public override byte[] ReadBytes(string key, uint size)
        {
            string text;
            byte[] bytes;
            int pos, value;

            text = ReadString(key);
            text = text.ToUpper();
            // The buffer holds one byte per full pair. For "0A1F" it becomes {0x0A, 0x1F}. For
            // "ABC" it has one byte, pos reaches 2 with no pair left, value is -1, and the loop
            // breaks.
            bytes = new byte[text.Length / 2];
            for (pos = 0; pos < text.Length; pos += 2)
            {
                value = pos + 1 < text.Length ? HexToByte(text.Substring(pos, 2)) : -1;
                if (value < 0)
                {
                    break;
                }
                bytes[pos / 2] = (byte)value;
            }
            // pos stops short of the length on an unparsable pair or an odd trailing character.
            // The message is then formatted with the key and the upper-cased text.
            if (pos < text.Length)
            {
                ResourceManager rm = ResourceLoader.GetResourceManager();
                AlraroErrorCodes errId = AlraroErrorCodes._ProfileBadData;
                throw new Exception(String.Format(rm.GetString(errId.ToString(), CultureProvider.GetCulture()), key, text));
            }
            return bytes;
        }

        public override void SetSection(string name)
        {
            string section;

            if (name.Length != 0)
            {
                section = name;
            }
            else
            {
                section = "General";
            }
            sectionName = section;
            // The section becomes current in every case. It is appended to sectionNames unless
            // sectionIndex already contains it.
            if (sectionIndex.ContainsKey(sectionName))
            {
                return;
            }
            sectionNames.Add(sectionName);
            return;
        }

        public override string ReadSectionText(char separator)
        {
            return iniFile.ReadSectionText(sectionName);
        }
        public override bool KeyExists(string key)
        {
            return iniFile.KeyExists(sectionName, key);
        }
        #endregion
    }
}
